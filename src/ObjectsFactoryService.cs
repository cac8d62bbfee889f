/*
 * Creates scene objects by prefab id. The scene registers a builder for each prefab it offers;
 * Spawn builds one and places it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectsFactoryService : KitchenService, IObjectsFactoryService
{
    private readonly Dictionary<int, Func<GameObject>> prefabs = new Dictionary<int, Func<GameObject>>();

    public void RegisterPrefab(int prefabId, Func<GameObject> build)
    {
        prefabs[prefabId] = build;
    }

    /// <summary>
    /// Returns null, with an error logged, for an id no prefab was registered under.
    /// </summary>
    public GameObject Spawn(int prefabId, Vector3 position, Quaternion rotation)
    {
        if (!prefabs.TryGetValue(prefabId, out var build))
        {
            Debug.LogError("No prefab with id " + prefabId);
            return null;
        }

        GameObject spawned = build();
        spawned.transform.position = position;
        spawned.transform.rotation = rotation;
        return spawned;
    }
}
