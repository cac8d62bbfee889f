/*
 * Keeps the registered saveables and writes them into one JSON save, ordered by SavePriority. Type
 * names are kept in the file, so private pack classes come back as themselves. Loading hands every
 * binary payload to each pack, runs every pack's AfterLoad in the saved order, then
 * HandleAfterLoadAll on each pack that is an ILoadActionsHandler.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

public class SaveLoadManager
{
    private readonly List<ISaveable> saveables = new List<ISaveable>();

    public string QuickSavePath => Path.Combine(Application.persistentDataPath, "quicksave.json");

    private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.Auto,
        ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
        ContractResolver = new EngineValueContractResolver(),
        Formatting = Formatting.Indented
    };

    private class SaveFile
    {
        public List<ISavePack> packs = new List<ISavePack>();
        public Dictionary<int, byte[]> binary = new Dictionary<int, byte[]>();
    }

    public void RegisterToSave(ISaveable saveable)
    {
        if (!saveables.Contains(saveable))
            saveables.Add(saveable);
    }

    /// <summary>
    /// Replaces any registered saveable of the same type, so only one of its kind is saved.
    /// </summary>
    public void RegisterToSaveAsUnique(ISaveable saveable)
    {
        saveables.RemoveAll(x => x.GetType() == saveable.GetType());
        saveables.Add(saveable);
    }

    public void UnregisterFromSave(ISaveable saveable)
    {
        saveables.Remove(saveable);
    }

    public void QuickSave()
    {
        Save(QuickSavePath);
        Debug.Log("Quicksave written");
    }

    public bool QuickLoad() => Load(QuickSavePath);

    public void Save(string path)
    {
        var file = new SaveFile();
        foreach (ISaveable saveable in saveables.OrderBy(x => x.SavePriority).ToList())
        {
            ISavePack pack = saveable.SaveYourself();
            if (pack == null)
                continue;
            pack.BeforeSave();
            if (pack.BinaryData(out int id, out byte[] data))
                file.binary[id] = data;
            file.packs.Add(pack);
        }

        File.WriteAllText(path, JsonConvert.SerializeObject(file, Settings));
    }

    public bool Load(string path)
    {
        if (!File.Exists(path))
            return false;

        var file = JsonConvert.DeserializeObject<SaveFile>(File.ReadAllText(path), Settings);
        foreach (ISavePack pack in file.packs)
            pack.DeserializeBinary(file.binary);
        foreach (ISavePack pack in file.packs)
            pack.AfterLoad();
        foreach (ILoadActionsHandler handler in file.packs.OfType<ILoadActionsHandler>())
            handler.HandleAfterLoadAll();
        return true;
    }

    /// <summary>
    /// The engine's value types (vectors, rotations, colours) are written as their fields only,
    /// since their computed properties such as normalized would loop forever.
    /// </summary>
    private class EngineValueContractResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            if (objectType.IsValueType && objectType.Namespace == "UnityEngine")
                return objectType.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>().ToList();
            return base.GetSerializableMembers(objectType);
        }
    }
}
