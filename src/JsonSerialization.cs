/*
 * Converts JsonSerializable objects to and from JSON with Newtonsoft.Json, calling their
 * BeforeSerialize and AfterDeserialize hooks, and writes serialized objects as text files under
 * the project's data folder.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class JsonSerialization
{
    public static string RecipesPath = "Prefabs/Recipes";
    public static string JsonsTestPath = Application.dataPath + "/Prefabs/Recipes/Jsons";

    public static void SerializeAndSaveObject(JsonSerializable o)
    {
        var finalJson = SerializeObject(o);
        // The name is prefix, underscore, ID, so prefix Recipe with ID 7 gives Recipe_7.txt, and
        // File.CreateText overwrites an existing file.
        var finalJsonFilename = o.JsonPrefix + "_" + o.JsonID;

        using StreamWriter sw = File.CreateText(JsonsTestPath + "/" + finalJsonFilename + ".txt");
        sw.Write(finalJson);
        sw.Close();
    }

    /// <summary>
    /// Unlike DeserializeObject, this calls no AfterDeserialize hook.
    /// </summary>
    public static Recipe DeserializeRecipe(string json)
    {
        return JsonConvert.DeserializeObject<Recipe>(json);
    }

    public static T DeserializeObject<T>(string json) where T : JsonSerializable
    {
        var value = JsonConvert.DeserializeObject<T>(json);

        value.AfterDeserialize();

        return value;
    }

    public static string SerializeObject(JsonSerializable o)
    {
        o.BeforeSerialize();

        return JsonConvert.SerializeObject(o);
    }
}
