/*
 * Stores named lighting setups and applies one to the scene. A setup covers ambient colour,
 * skybox, fog, object layers, the post-processing profile, light states and emissive colours, and
 * applying it then starts decoration baking through KitchenSceneSetter. Only the applied set's
 * name is saved; after loading, the save finds the manager in the scene and re-applies that set by
 * name. Context-menu helpers capture the current scene lights and ambient into a new set, or fill
 * the light list from the scene.
 */
using Initialization;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using WIUtils;

/// <summary>
/// One light's target state; entries are matched to LightsToChange by index.
/// </summary>
[System.Serializable]
public class SingleLightSet
{
    public bool Active;
    public Color color;
    public float Intensity = 1;
}

/// <summary>
/// Moves ToSet onto layer LayerID when its set is applied.
/// </summary>
[System.Serializable]
public class ChangeLayerCell
{
    public int LayerID;
    public GameObject ToSet;
}

[System.Serializable]
public class ChangeEmmisiveCell
{
    public Renderer Renderer;
    [ColorUsage(false, true)]
    public Color TargetColor;
}

[System.Serializable]
public class LightSet
{
    public string Name;
    /// <summary>
    /// Entry i in this list drives LightsToChange[i].
    /// </summary>
    public List<SingleLightSet> LightSets = new List<SingleLightSet>();
    public List<ChangeLayerCell> LayersSet = new List<ChangeLayerCell>();
    public Color Ambient;
    public Material Skybox;
    public bool fog;

    public List<ChangeEmmisiveCell> EmmisiveToChange = new List<ChangeEmmisiveCell>();

    public PostProcessingProfile PostProcessToSet;
}
public class LightSetManager : MonoBehaviour, ISaveable
{
    [Header("MainSets")]

    public List<LightSet> LightSets = new List<LightSet>();

    [Header("References")]
    public List<Light> LightsToChange = new List<Light>();

    public KitchenSceneSetter kitchenSceneSetter;

    public PostProcessingBehaviour MainPostProcess;

    private LightSet currentLightSet;

    public bool SaveInDefaultSave => true;

    public int SavePriority => 309;

    private void Awake()
    {
        Game.KitchenServices?.ObjectContainer?.RegisterObject(this);
        Game.SaveLoadManager.RegisterToSave(this);
    }

    private void OnDestroy()
    {
        Game.KitchenServices?.ObjectContainer?.UnRegisterObject(this);
        Game.SaveLoadManager.UnregisterFromSave(this);
    }
    /// <summary>
    /// Unknown names fall back to the first set; for example, ChangeSet("Dusk") with only Day and
    /// Night defined applies Day. onFinished is handed to StartBakingDecoration, so its timing
    /// depends on that call, not on when the lighting is set.
    /// </summary>
    public void ChangeSet(string name, System.Action onFinished = null)
    {
        currentLightSet = FindLightSet(name);

        RenderSettings.ambientLight = currentLightSet.Ambient;
        RenderSettings.skybox = currentLightSet.Skybox;
        RenderSettings.fog = currentLightSet.fog;

        SetLayers(currentLightSet);

        MainPostProcess.profile = currentLightSet.PostProcessToSet;

        SetLights(currentLightSet);

        SetEmissives(currentLightSet);

        kitchenSceneSetter.StartBakingDecoration(onFinished);
    }

    /// <summary>
    /// Changes only the ambient colour but still records the set as current, so a save made now
    /// stores this set's name, and a later load applies the whole set.
    /// </summary>
    public void ChangeAmbientLight(string name)
    {
        currentLightSet = FindLightSet(name);
        RenderSettings.ambientLight = currentLightSet.Ambient;
    }

    /// <summary>
    /// Returns null when no sets exist; otherwise it returns the first set whose Name matches, or
    /// else the first set.
    /// </summary>
    private LightSet FindLightSet(string name)
    {
        if (LightSets == null || !LightSets.Any())
        {
            return null;
        }

        return LightSets.FirstOrDefault(x => x.Name == name) ?? LightSets.First();
    }

    private void SetLayers(LightSet lightSet)
    {
        for (int i = 0; i < lightSet.LayersSet.Count; i++)
        {
            // A failing entry is logged and skipped so the remaining layers are still set.
            try
            {
                lightSet.LayersSet[i].ToSet.layer = lightSet.LayersSet[i].LayerID;
            }
            catch
            {
                Debug.LogError("Problem with reverting layer in LightSetManager");
            }
        }
    }

    private void SetLights(LightSet lightSet)
    {
        // Iterates over the entries that have a light at their index; a null slot in
        // LightsToChange leaves that entry unapplied.
        for (int i = 0; i < lightSet.LightSets.Count && i < LightsToChange.Count; i++)
        {
            var light = LightsToChange[i];

            if (light != null)
            {
                SingleLightSet targetSet = lightSet.LightSets[i];

                light.gameObject.SetActive(targetSet.Active);
                light.color = targetSet.color;
                light.intensity = targetSet.Intensity;
            }
        }
    }

    private void SetEmissives(LightSet lightSet)
    {
        foreach (var change in lightSet.EmmisiveToChange)
        {
            if (change != null)
            {
                // Renderer.material creates a per-renderer material instance on first access, so
                // the colour change affects only that renderer.
                change.Renderer?.material.SetColor("_EmissionColor", change.TargetColor);
            }
        }
    }

    [ContextMenu("Reset to day")]
    public void ResetToDay()
    {
        ChangeAmbientLight("Day");
    }

    [ContextMenu("Add Current Set")]
    public void SaveCurrentSet()
    {
        LightSet set = new LightSet();

        set.LightSets = new List<SingleLightSet>();
        set.Ambient = RenderSettings.ambientLight;
        set.Skybox = RenderSettings.skybox;

        for (int i = 0; i < LightsToChange.Count; i++)
        {
            SingleLightSet light = new SingleLightSet();
            light.Active = LightsToChange[i].gameObject.activeSelf;
            light.color = LightsToChange[i].color;
            light.Intensity = LightsToChange[i].intensity;

            set.LightSets.Add(light);
        }

        LightSets.Add(set);
    }

    #region Save

    /// <summary>
    /// Saves only the current set's name, or the first set's name when no set has been applied yet.
    /// </summary>
    public ISavePack SaveYourself()
    {
        return new LightSetManagerSave()
        {
            DayTimeName = currentLightSet == null ? LightSets[0].Name : currentLightSet.Name
        };
    }

    public class LightSetManagerSave : ISavePack
    {
        public string DayTimeName;

        /// <summary>
        /// Re-applies the whole set, including decoration baking, through the first LightSetManager
        /// found in the scene; when none is present, nothing happens.
        /// </summary>
        public void AfterLoad()
        {
            FindObjectOfType<LightSetManager>()?.ChangeSet(DayTimeName);
        }

        public void BeforeSave()
        {

        }

        /// <summary>
        /// Returns false because this save carries no binary payload.
        /// </summary>
        public bool BinaryData(out int id, out byte[] data)
        {
            data = null;
            id = int.MinValue;
            return false;
        }

        public void DeserializeBinary(Dictionary<int, byte[]> data)
        {

        }
    }

    #endregion

    [ContextMenu("Add All Lights From Scene")]
    public void AddAllLightsFromScene()
    {
        // Replaces the list with every active Light in the scene, in an order Unity does not
        // define; sets match lights by index, so entries in existing sets then apply to whichever
        // light lands at that index.
        Light[] lights = FindObjectsOfType<Light>();
        LightsToChange = lights.ToList();
    }
}
