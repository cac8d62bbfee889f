/*
 * Saves a movable by prefab id, global id and place. After load the movable with that global id
 * is found in the object container, or recreated through the objects factory, and put back.
 */
using UnityEngine;

public class MovableSave : ISavePack
{
    public int prefabId;
    public int globalId;
    public Vector3 position;
    public Quaternion rotation;

    public virtual MovableSave Set(IMovable movable)
    {
        var m = (Movable)movable;
        prefabId = m.PrefabId;
        globalId = m.GlobalId;
        position = m.transform.position;
        rotation = m.transform.rotation;
        return this;
    }

    /// <summary>
    /// Null, with nothing restored and the error logged, when the movable can neither be found nor
    /// recreated.
    /// </summary>
    public virtual IMovable AfterLoadMovable()
    {
        var services = Game.KitchenServices;
        Movable movable = services.ObjectContainer.GetObject<Movable>(x => x != null && x.GlobalId == globalId);
        if (movable == null)
            movable = services.ObjectsFactory.Spawn(prefabId, position, rotation)?.GetComponent<Movable>();
        if (movable == null)
        {
            Debug.LogError("LOAD: Missing Movable " + globalId);
            return null;
        }

        movable.SetGlobalId(globalId);
        movable.transform.position = position;
        movable.transform.rotation = rotation;
        return movable;
    }

    public void AfterLoad()
    {
        AfterLoadMovable();
    }
}
