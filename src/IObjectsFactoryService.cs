/*
 * The kitchen service that creates scene objects by prefab id.
 */
using System;
using UnityEngine;

public interface IObjectsFactoryService : IKitchenService, Initialization.IInitializable
{
    void RegisterPrefab(int prefabId, Func<GameObject> build);

    GameObject Spawn(int prefabId, Vector3 position, Quaternion rotation);
}
