/*
 * The configuration root (Game.Configurations): the common kitchen settings, the perks and the
 * sushi configuration, read from the JSON files of the data folder when the game starts.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class GameConfigurations
{
    public bool Initialized { get; private set; }

    public CommonConfigurations Common { get; } = new CommonConfigurations();

    public Sushi.Configuration.SushiConfigurations Sushi { get; } = new Sushi.Configuration.SushiConfigurations();

    public void Load(string dataFolder)
    {
        var common = JObject.Parse(File.ReadAllText(Path.Combine(dataFolder, "common.json")));
        JsonUtility.FromJsonOverwrite(common.ToString(), Common);
        foreach (JToken perk in common["Perks"])
        {
            Common.Perks.Add((Perk)LoadAsset(System.Type.GetType((string)perk["type"]), perk));
        }

        Sushi.Load(dataFolder);
        Initialized = true;
    }

    /// <summary>
    /// Creates an asset of the given type and fills its serialized fields from the JSON.
    /// </summary>
    public static ScriptableObject LoadAsset(System.Type type, JToken json)
    {
        var asset = ScriptableObject.CreateInstance(type);
        JsonUtility.FromJsonOverwrite(json.ToString(), asset);
        return asset;
    }

    public static T LoadAsset<T>(JToken json) where T : ScriptableObject => (T)LoadAsset(typeof(T), json);
}
