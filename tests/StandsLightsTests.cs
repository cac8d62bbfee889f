/*
 * Work stands, lights and scene parts, and the rules they rest on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Audio;
using BC.GamingPlatforms;
using DarkTonic.MasterAudio;
using Initialization;
using Recipes;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using WIUtils;
using Xunit;

public class StandsLightsTests : KitchenTest, IDisposable
{
    /// <summary>
    /// xUnit disposes the class after each test, so the leaderboard data file set by
    /// UsePlatformData does not carry over into later tests.
    /// </summary>
    public void Dispose() => GamingPlatformManager.DataFile = null;

    /// <summary>
    /// Builds the object-reference form that JsonUtility reads for UnityEngine.Object fields, so
    /// FromJsonOverwrite can point serialized fields at live objects.
    /// </summary>
    private static string Ref(UnityEngine.Object o) => $"{{\"instanceID\":{o.GetInstanceID()}}}";

    /// <summary>
    /// Returns the names of the MasterAudio variations currently playing on the component's
    /// transform.
    /// </summary>
    private static string[] Playing(Component c) =>
        MasterAudio.GetAllPlayingVariationsOfTransform(c.transform).Select(v => v.VariationName).ToArray();

    private MicrowaveStand mw;

    /// <summary>
    /// The kitchen with a microwave whose switches and door stand around the player at eye height.
    /// </summary>
    private void ShowMicrowave()
    {
        ShowKitchen();
        // The root stays inactive while the parts are wired, so the stand's start-up code runs
        // only at SetActive(true), when every field is already set.
        var root = new GameObject("Microwave");
        root.SetActive(false);
        mw = root.AddComponent<MicrowaveStand>();
        mw.timeSwitch = Part<Switch>(root, 0f);
        mw.powerSwitch = Part<Switch>(root, 30f);
        // The power switch gets three modes, matching the lo, med and hi texts.
        JsonUtility.FromJsonOverwrite("{\"modesCount\":3}", mw.powerSwitch);
        mw.stopSwitch = Part<Switch>(root, 60f);
        mw.door = Part<Door>(root, -30f);
        mw.DoorDestruction = mw.door.gameObject.AddComponent<DoorDestruction>();
        // This spare door sits inactive at the same spot and is the replacement that
        // DoorDestruction swaps in. A click aimed at the door then lands on whichever door is
        // present.
        var spare = Part<Door>(root, -30f);
        spare.gameObject.AddComponent<DoorDestruction>();
        spare.gameObject.SetActive(false);
        mw.DoorDestruction.replacementDoor = spare.gameObject;
        mw.plate = new GameObject("Plate").AddComponent<Rigidbody>();
        mw.plate.isKinematic = true;
        // The texts are all placed at 180°, away from the clicked parts at 0°, 30°, 60° and −30°.
        mw.timeText = Part<Text>(root, 180f);
        mw.globalTimeText = Part<Text>(root, 180f);
        mw.loText = Part<Text>(root, 180f);
        mw.medText = Part<Text>(root, 180f);
        mw.hiText = Part<Text>(root, 180f);
        mw.doorText = Part<Text>(root, 180f);
        mw.baseRenderer = root.AddComponent<MeshRenderer>();
        mw.baseRenderer.sharedMaterial = new Material(Shader.Find("Standard"));
        // Each time click adds 30 s, capped at 60 s, so three clicks show 01:00 rather than 01:30.
        mw.timeAdd = 30f;
        mw.timeMax = 60f;
        mw.rotateSpeed = 90f;
        root.SetActive(true);
        Frames(2);
    }

    private static T Part<T>(GameObject root, float yaw) where T : Component
    {
        // Each part is a tall, thin box on layer 8 that stands on the unit circle at eye height.
        // Yaw 0 gives (0, 1.5, 1) and yaw 30 gives (0.5, 1.5, 0.866).
        var go = new GameObject(typeof(T).Name) { layer = 8 };
        go.transform.SetParent(root.transform, false);
        go.transform.position = new Vector3(MathF.Sin(yaw * Mathf.Deg2Rad), 1.5f, MathF.Cos(yaw * Mathf.Deg2Rad));
        go.AddComponent<BoxCollider>().size = new Vector3(0.2f, 3f, 0.2f);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Turns the view onto the target with the mouse, then left-clicks it.
    /// </summary>
    private static void Click(Component target)
    {
        Transform view = Camera.main.transform;
        Vector3 to = target.transform.position - view.position;
        // This is the heading of the target minus the current heading. The line below wraps it
        // into ±180°, so 270 becomes −90 and the view turns the short way.
        float yaw = MathF.Atan2(to.x, to.z) * Mathf.Rad2Deg - view.eulerAngles.y;
        yaw -= 360f * MathF.Round(yaw / 360f);
        // The axis is held for exactly one frame and then zeroed, so the turn is applied once.
        EngineHost.SetAxis("Mouse X", yaw / 2f);
        Frames(1);
        EngineHost.SetAxis("Mouse X", 0f);
        // The press and the release are one frame apart, so the click registers as a single press.
        EngineHost.Press("LeftClick");
        Frames(1);
        EngineHost.Release("LeftClick");
    }

    /// <summary>
    /// According to the checks below, the material's emission toggle reads 1 while the microwave
    /// heats and 0 when it stops.
    /// </summary>
    private float Emission => mw.baseRenderer.sharedMaterial.GetFloat("_EmissionToggle");

    [Fact]
    public void MicrowaveCountsDownAndHeats()
    {
        ShowMicrowave();
        Assert.Equal("08:00", mw.globalTimeText.text);
        // One power click selects the middle mode, which is why Heat is 2 and the med text turns
        // red.
        Click(mw.powerSwitch);
        Click(mw.timeSwitch);
        Frames(1);
        Assert.True(mw.Active);
        Assert.Equal(2f, mw.Heat);
        Assert.Equal(new[] { "Microwave_Running_Loop" }, Playing(mw));
        Assert.Equal(1f, Emission);
        Frames(100);
        // After 100 frames the 30 s have run down to 28, and the kitchen clock has moved two
        // minutes.
        Assert.Equal("00:28", mw.timeText.text);
        Assert.Equal(Color.red, mw.medText.color);
        Assert.Equal(Color.white, mw.loText.color);
        Assert.True(mw.plate.rotation.eulerAngles.y > 10f);
        Assert.Equal("08:02", mw.globalTimeText.text);
        Frames(1400);
        Assert.Equal("00:00", mw.timeText.text);
        Assert.Equal(0f, mw.Heat);
        Assert.Equal(0f, Emission);
        Assert.Equal(new[] { "Microwave_End_Running" }, Playing(mw));
        Frames(10);
        // Once the timer reaches zero the time text blinks, so a few frames later its colour is no
        // longer white.
        Assert.NotEqual(Color.white, mw.timeText.color);
    }

    [Fact]
    public void MicrowaveCapsTimeStopsWithoutBlinkAndKeepsTimeOverSave()
    {
        ShowMicrowave();
        KitchenScene.BuildSushi();
        Click(mw.timeSwitch);
        Click(mw.timeSwitch);
        Click(mw.timeSwitch);
        Frames(1);
        Assert.Equal("01:00", mw.timeText.text);
        // Opening the door stops heating, sound and emission, and leaves the time text unblinking
        // and white.
        Click(mw.door);
        Frames(20);
        Assert.Equal(0f, mw.Heat);
        Assert.Equal(0f, Emission);
        Assert.Empty(Playing(mw));
        Assert.Equal(Color.white, mw.timeText.color);
        Assert.Equal("door op.", mw.doorText.text);
        Click(mw.door);
        Frames(1);
        // With the door closed again the stand heats at 1, because the power switch was not
        // clicked in this scenario.
        Assert.Equal(1f, mw.Heat);
        EngineHost.Press("Quicksave");
        Frames(1);
        EngineHost.Release("Quicksave");
        Frames(100);
        Click(mw.stopSwitch);
        Frames(20);
        Assert.Equal("00:00", mw.timeText.text);
        Assert.Empty(Playing(mw));
        Assert.Equal(Color.white, mw.timeText.color);
        // The load brings back the 01:00 saved before the stop switch cleared the timer, and the
        // running sound resumes with it.
        Assert.True(Game.SaveLoadManager.QuickLoad());
        Frames(1);
        Assert.Equal("01:00", mw.timeText.text);
        Assert.Equal(new[] { "Microwave_Running_Loop" }, Playing(mw));

        Door broken = mw.door;
        mw.DoorDestruction.DestroyDoor();
        Frames(1);
        // Unity's bool conversion is false for a destroyed object, so this shows that the broken
        // door was removed.
        Assert.False(broken);
        Assert.Empty(Playing(mw));
        Click(mw.timeSwitch);
        Click(mw.timeSwitch);
        Frames(1);
        Assert.True(mw.Active);
        Click(mw.door);
        Frames(1);
        // After the swap, clicking the door spot reaches the replacement door, and opening it
        // stops the stand as before.
        Assert.False(mw.Active);
        Assert.Equal(0f, mw.Heat);
    }

    [Fact]
    public void MixerRunsItsCallbacksOnceWithItsSounds()
    {
        var mixer = new GameObject("Mixer").AddComponent<MixerStand>();
        int on = 0, off = 0;
        mixer.OnSwitchOn = () => on++;
        mixer.OnSwitchOff = () => off++;
        // The repeated start and stop calls show that only the first one plays sounds and runs the
        // callback, which gives one call of each.
        mixer.StartBlend();
        mixer.StartBlend();
        Assert.Equal(new[] { "SFX_Foodprocessor_Start", "SFX_Foodprocessor_Loop" }, Playing(mixer));
        mixer.StopBlend();
        mixer.StopBlend();
        Assert.Equal(new[] { "SFX_Foodprocessor_End" }, Playing(mixer));
        Assert.Equal((1, 1), (on, off));
    }

    [Fact]
    public void SinkIsSavedAndFoundByItsId()
    {
        var sinks = new[] { new GameObject("Sink").AddComponent<SinkStand>(), new GameObject("Sink").AddComponent<SinkStand>() };
        // SaveYourself yields each sink's work-stand id, and those ids are the keys of the stand
        // registry.
        int[] ids = sinks.Select(x => ((WorkStandSave)x.SaveYourself()).id).ToArray();
        Assert.NotEqual(ids[0], ids[1]);
        Assert.Same(sinks[1], Game.KitchenServices.Stands.GetWorkStand(ids[1]));
        UnityEngine.Object.Destroy(sinks[1].gameObject);
        // Destroy takes effect at the end of the frame, so the registry entry is gone only after
        // one frame.
        Frames(1);
        Assert.Null(Game.KitchenServices.Stands.GetWorkStand(ids[1]));
        Assert.Same(sinks[0], Game.KitchenServices.Stands.GetWorkStand(ids[0]));
    }

    private LightSetManager lights;
    private Light lamp;

    private void BuildLights()
    {
        var go = new GameObject("Lights");
        // The object is inactive while wired, as with the microwave. Day, with white ambient, is
        // LightSets[0].
        go.SetActive(false);
        lights = go.AddComponent<LightSetManager>();
        lights.kitchenSceneSetter = go.AddComponent<KitchenSceneSetter>();
        lights.MainPostProcess = go.AddComponent<PostProcessingBehaviour>();
        lamp = new GameObject("Lamp").AddComponent<Light>();
        lights.LightsToChange.Add(lamp);
        lights.LightSets.Add(new LightSet { Name = "Day", Ambient = Color.white });
        go.SetActive(true);
    }

    [Fact]
    public void LightSetIsAppliedBakedAndKeptOverSave()
    {
        ShowKitchen();
        KitchenScene.BuildSushi();
        BuildLights();
        var glow = new GameObject("Glow").AddComponent<MeshRenderer>();
        glow.sharedMaterial = new Material(Shader.Find("Standard"));
        var decor = new GameObject("Decor");
        var night = new LightSet
        {
            Name = "Night", Ambient = Color.blue, Skybox = new Material(Shader.Find("Skybox")), fog = true,
            PostProcessToSet = ScriptableObject.CreateInstance<PostProcessingProfile>()
        };
        night.LightSets.Add(new SingleLightSet { color = Color.red, Intensity = 2f });
        night.LayersSet.Add(new ChangeLayerCell { LayerID = 4, ToSet = decor });
        night.EmmisiveToChange.Add(new ChangeEmmisiveCell { Renderer = glow, TargetColor = Color.green });
        lights.LightSets.Add(night);

        bool baked = false;
        // ChangeSet applies ambient, skybox, fog, layers, post-processing, the lamp and emission
        // at once, but the bake callback runs only a frame later.
        lights.ChangeSet("Night", () => baked = true);
        Assert.Equal((Color.blue, night.Skybox, true, 4), (RenderSettings.ambientLight, RenderSettings.skybox, RenderSettings.fog, decor.layer));
        Assert.Same(night.PostProcessToSet, lights.MainPostProcess.profile);
        Assert.Equal((false, Color.red, 2f), (lamp.gameObject.activeSelf, lamp.color, lamp.intensity));
        Assert.Equal(Color.green, glow.material.GetColor("_EmissionColor"));
        Assert.False(baked);
        Frames(1);
        Assert.True(baked);

        EngineHost.Press("Quicksave");
        Frames(1);
        // "Dusk" names no set, and the scene is left with white ambient and no fog.
        lights.ChangeSet("Dusk");
        Assert.Equal((Color.white, false), (RenderSettings.ambientLight, RenderSettings.fog));
        Game.SaveLoadManager.QuickLoad();
        // The quick save taken while Night was active brings its blue ambient back.
        Assert.Equal(Color.blue, RenderSettings.ambientLight);
    }

    [Fact]
    public void LightSetHelpersCaptureTheSceneAndChangeOnlyTheAmbient()
    {
        BuildLights();
        lamp.intensity = 3f;
        RenderSettings.ambientLight = Color.green;
        // The current ambient and the lamp's intensity are captured into a new set, which is
        // appended at index 1.
        lights.SaveCurrentSet();
        Assert.Equal((Color.green, 3f), (lights.LightSets[1].Ambient, lights.LightSets[1].LightSets.Single().Intensity));
        lights.LightSets[1].Name = "Green";

        lights.ResetToDay();
        Assert.Equal(Color.white, RenderSettings.ambientLight);
        // Only the ambient comes from the Green set, and the save records its name as the current
        // day time.
        lights.ChangeAmbientLight("Green");
        Assert.Equal((Color.green, 3f), (RenderSettings.ambientLight, lamp.intensity));
        Assert.Equal("Green", ((LightSetManager.LightSetManagerSave)lights.SaveYourself()).DayTimeName);

        var second = new GameObject("Lamp").AddComponent<Light>();
        lamp.gameObject.SetActive(false);
        // The list is rebuilt from the scene's active lights only, so the deactivated lamp is
        // dropped.
        lights.AddAllLightsFromScene();
        Assert.Equal(new[] { second }, lights.LightsToChange);
        bool baked = false;
        lights.LightSets[1].LightSets.Add(new SingleLightSet());
        // The new light takes 3 from the first entry, the captured one, which shows that lights
        // and entries pair up by position.
        lights.ChangeSet("Green", () => baked = true);
        Frames(1);
        Assert.Equal((3f, true), (second.intensity, baked));
    }

    [Fact]
    public void LightSequenceMovesTheSecondaryColourAlong()
    {
        var go = new GameObject("Sequence");
        go.SetActive(false);
        var lamps = Enumerable.Range(0, 4).Select(_ => new GameObject("Lamp").AddComponent<MeshRenderer>()).ToArray();
        // Primary is blue and secondary is red, with a 0.1 interval and a spacing of 2.
        JsonUtility.FromJsonOverwrite("{\"primaryColor\":{\"b\":1,\"a\":1},\"secondaryColor\":{\"r\":1,\"a\":1},\"interval\":0.1,\"spacing\":2,"
            + $"\"lightsRenderers\":[{string.Join(",", lamps.Select(Ref))}]}}", go.AddComponent<LightSequence>());
        go.SetActive(true);
        var block = new MaterialPropertyBlock();
        string Pattern() => string.Concat(lamps.Select(l =>
        {
            l.GetPropertyBlock(block);
            // S marks a red (secondary) emission, p a blue (primary) one and ? anything else.
            return block.GetColor("_Emission") == Color.red ? "S" : block.GetColor("_Emission") == Color.blue ? "p" : "?";
        }));
        Assert.Equal("pppp", Pattern());
        Frames(6);
        // After 6 frames every second lamp, starting from the first, shows the secondary colour.
        // After 5 more the pattern has moved on by one lamp.
        Assert.Equal("SpSp", Pattern());
        Frames(5);
        Assert.Equal("pSpS", Pattern());
    }

    private static LightSurfacePseudoHDR Surface(Vector3 centre, float intensity)
    {
        var surface = new GameObject("Surface").AddComponent<LightSurfacePseudoHDR>();
        surface.transform.position = centre;
        surface.normalStart = surface.transform;
        surface.side = new GameObject("Side").transform;
        // The surface's normal starts at its own centre, and its side marker lies half a unit to
        // the right.
        surface.side.position = centre + Vector3.right * 0.5f;
        surface.intensityMultiplier = intensity;
        return surface;
    }

    [Fact]
    public void GlareIsTheStrongestLiveSurfaceInView()
    {
        ShowKitchen();
        Frames(1);
        Vector3 eye = Camera.main.transform.position;
        var ahead = Surface(eye + Vector3.forward, 0.6f);
        Surface(eye - Vector3.forward, 5f);
        // The brighter surface behind the camera (5) is ignored, so only the 0.6 ahead counts.
        Assert.Equal(0.6f, LightSurfacePseudoHDR.MaxIllumination, 4);
        var brighter = Surface(eye + Vector3.forward, 0.9f);
        Assert.Equal(0.9f, LightSurfacePseudoHDR.MaxIllumination, 4);
        UnityEngine.Object.Destroy(brighter.gameObject);
        Frames(1);
        Assert.Equal(0.6f, LightSurfacePseudoHDR.MaxIllumination, 4);
        ahead.intensityMultiplier = 0.04f;
        // An intensity of 0.04 counts as no glare, so the result is 0 rather than 0.04.
        Assert.Equal(0f, LightSurfacePseudoHDR.MaxIllumination);
    }

    [Fact]
    public void JointCorrectionsHoldTheChainTogether()
    {
        var root = new GameObject("Chain");
        root.SetActive(false);
        var joints = root.AddComponent<JointCorrections>();
        var bones = Enumerable.Range(0, 4).Select(i =>
        {
            var bone = new GameObject("Bone");
            bone.transform.SetParent(root.transform, false);
            bone.transform.position = new Vector3(i * 0.5f, 5f, 0f);
            bone.AddComponent<BoxCollider>().size = Vector3.one * 0.2f;
            var body = bone.AddComponent<Rigidbody>();
            body.useGravity = false;
            return body;
        }).ToArray();
        // The bone on the predict-collision layer is left out of Bones, and its body is untouched
        // by SetKinematic below.
        bones[3].gameObject.layer = LayerMask.NameToLayer(JointCorrections.PredictCollision);
        root.SetActive(true);
        Frames(1);
        Assert.Equal(bones.Take(3).Select(b => b.gameObject), joints.Bones);
        Collider Col(int i) => bones[i].GetComponent<Collider>();
        // Neighbouring bones ignore each other's collisions, while bones further apart, such as 0
        // and 2, still collide.
        Assert.True(Physics.GetIgnoreCollision(Col(0), Col(1)) && Physics.GetIgnoreCollision(Col(1), Col(2)));
        Assert.False(Physics.GetIgnoreCollision(Col(0), Col(2)));

        bones[0].transform.position = new Vector3(-2f, 5f, 0f);
        Frames(1);
        // A bone pulled out of place is put back at its chain position within a frame.
        Assert.Equal(new Vector3(0f, 5f, 0f), bones[0].transform.position);

        joints.SetKinematic(true);
        Assert.Equal(new[] { true, true, true, false }, bones.Select(b => b.isKinematic));
        joints.SetKinematic(false);
        Assert.True(bones[0].IsSleeping());
        joints.WakeUpWhenIsSleeping();
        // After waking, the chain bodies stay awake through 40 frames and are asleep again 20
        // frames later.
        Frames(40);
        Assert.DoesNotContain(bones.Take(3), b => b.IsSleeping());
        Frames(20);
        Assert.True(bones[0].IsSleeping());
    }

    [Fact]
    public void AudienceReactsToTheStarsOfAnOrderBroughtOut()
    {
        var go = new GameObject("Audience");
        go.SetActive(false);
        var sounds = new[] { "Cheer", "Murmur", "Boo" }.Select(group =>
        {
            var trigger = go.AddComponent<PlaySoundTrigger>();
            JsonUtility.FromJsonOverwrite($"{{\"soundGroup\":\"{group}\"}}", trigger);
            return trigger;
        }).ToArray();
        var audience = go.AddComponent<KitchenAudienceController>();
        JsonUtility.FromJsonOverwrite($"{{\"positiveReactionSoundTrigger\":{Ref(sounds[0])},\"neutralReactionSoundTrigger\":{Ref(sounds[1])},"
            + $"\"negativeReactionSoundTrigger\":{Ref(sounds[2])}}}", audience);
        var reactions = go.AddComponent<KitchenAudienceReactionTrigger>();
        JsonUtility.FromJsonOverwrite($"{{\"kitchenAudience\":{Ref(audience)},"
            + "\"dishCheckoutData\":{\"positiveReactionMinimumStarCount\":4,\"neutralReactionMinimumStarCount\":2}}", reactions);
        go.SetActive(true);
        Frames(1);

        var checkout = new GameObject("Checkout").AddComponent<CheckoutStand>();
        foreach (int stars in new[] { 4, 2, 1 })
            checkout.BringOutOrder(new RecipeScoreData { stars = stars });
        Assert.Equal(new[] { "Cheer", "Murmur", "Boo" }, Playing(go.transform));
        UnityEngine.Object.Destroy(reactions);
        Frames(1);
        checkout.BringOutOrder(new RecipeScoreData { stars = 5 });
        // With the reaction trigger destroyed, bringing out an order adds no fourth sound.
        Assert.Equal(3, Playing(go.transform).Length);
    }

    [Fact]
    public void LeaderboardItemRegistersToItsSpawnPointAfterSpawn()
    {
        var point = new GameObject("SpawnPoint").AddComponent<SpawnPoint>();
        var go = new GameObject("Item");
        var item = go.AddComponent<LeaderboardsItem>();
        var movable = go.AddComponent<Movable>();
        go.AddComponent<LeaderBoardModeRegisterToSpawnPoint>().spawnPoint = point;
        Frames(2);
        // Two frames are not enough to register the item. It is recorded on the spawn point only
        // when AfterSpawn is called.
        Assert.Null(point.spawn);
        item.AfterSpawn();
        Assert.Same(movable, point.spawn);
    }

    /// <summary>
    /// Recipe 1: eight players, the user last, so the user's local board starts at the third.
    /// Recipe 2: one player, and the user on no board.
    /// </summary>
    private static void UsePlatformData()
    {
        GamingPlatformManager.DataFile = Path.Combine(Application.persistentDataPath, "boards.json");
        // Players p0–p6 score from 1000 down to 400 in steps of 100, and the user scores 300.
        File.WriteAllText(GamingPlatformManager.DataFile, "{\"userId\":\"me\",\"leaderboards\":{\"recipe_1\":["
            + string.Join(",", Enumerable.Range(0, 7).Select(i => $"{{\"playerId\":\"p{i}\",\"score\":{1000 - i * 100}}}"))
            + ",{\"playerId\":\"me\",\"score\":300}],\"recipe_2\":[{\"playerId\":\"p0\",\"score\":50}]}}");
    }

    private static (int, int, int) Scores(RecipeLeaderboardData d) => (d.topGlobalScore, d.topLocalScore, d.userScore);

    [Fact]
    public void RecipeBoardsMergeIntoOneEntryPerRecipe()
    {
        UsePlatformData();
        var fetcher = new RecipeLeaderboardDataFetcher();
        var reported = new List<int>();
        // Recipes 1 and 2 are each reported twice, and recipe 3, which has no board, is not
        // reported.
        fetcher.FetchRecipesLeaderBoardData(new List<int> { 1, 2, 3 }, d => reported.Add(d.recipeID));
        Assert.True(fetcher.AwaitingData);
        Assert.Null(fetcher.GetRecipeLeaderboardData(1));
        Frames(2);
        Assert.False(fetcher.AwaitingData);
        Assert.Equal(new[] { 1, 1, 2, 2 }, reported.OrderBy(x => x));
        // The global top is 1000, and the local board starting at the third player gives 800.
        // Recipe 2 has zeros because the user is on neither of its boards.
        Assert.Equal((1000, 800, 300), Scores(fetcher.GetRecipeLeaderboardData(1)));
        Assert.Equal((50, 0, 0), Scores(fetcher.GetRecipeLeaderboardData(2)));
        Assert.Null(fetcher.GetRecipeLeaderboardData(3));

        fetcher.FetchRecipesLeaderBoardData(new List<int> { 1 }, d => reported.Add(d.recipeID));
        // A discarded request runs no callbacks, and it clears the data held for recipe 1.
        fetcher.DiscardCurrentRequests();
        Frames(2);
        Assert.Equal(4, reported.Count);
        Assert.Null(fetcher.GetRecipeLeaderboardData(1));

        fetcher.FetchRecipesLeaderBoardData(new List<int> { 3 }); // refused, so nothing is awaited
        // A fetch made by another fetcher does not fill this one.
        new RecipeLeaderboardDataFetcher().FetchRecipesLeaderBoardData(new List<int> { 1 });
        Frames(2);
        Assert.False(fetcher.AwaitingData);
        Assert.Null(fetcher.GetRecipeLeaderboardData(1));
    }

    [Fact]
    public void FetchReplacingAPendingOneCountsEachBoardOnce()
    {
        UsePlatformData();
        var fetcher = new RecipeLeaderboardDataFetcher();
        int reports = 0;
        fetcher.FetchRecipesLeaderBoardData(new List<int> { 1 });
        fetcher.FetchRecipesLeaderBoardData(new List<int> { 1, 2 }, d => reports++);
        Frames(2);
        // The pending fetch is replaced by the second one, so recipes 1 and 2 are each reported
        // twice, giving 4 reports with no duplicates.
        Assert.Equal(4, reports);
        Assert.False(fetcher.AwaitingData);
        Assert.Equal((1000, 800, 300), Scores(fetcher.GetRecipeLeaderboardData(1)));
    }
}
