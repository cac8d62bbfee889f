/*
 * Base of the clickable things that can be carried: a left click with an empty hand takes one into
 * the player's hand. Each has a global id that survives save and load, registers in the object
 * container and the save system while it lives, and is saved with its prefab id and place so a
 * load can find or recreate it.
 */
using UnityEngine;

public class Movable : Clickable, IMovable, ISaveable
{
    // Game.Start resets it, so the scene's movables get the same ids after every start.
    internal static int lastGlobalId;

    [SerializeField] private bool isAutoThrown;
    [SerializeField] private int prefabId;
    [SerializeField] private PhysicsController physicsController;

    public bool IsAutoThrown => isAutoThrown;

    public int PrefabId
    {
        get => prefabId;
        set => prefabId = value;
    }

    public PhysicsController PhysicsController => physicsController;

    public int GlobalId { get; private set; }

    public bool SaveInDefaultSave => true;

    public int SavePriority => 500;

    protected virtual void Awake()
    {
        GlobalId = ++lastGlobalId;
        Game.KitchenServices?.ObjectContainer?.RegisterObject(this);
        Game.SaveLoadManager?.RegisterToSave(this);
    }

    protected virtual void OnDestroy()
    {
        Game.KitchenServices?.ObjectContainer?.UnRegisterObject(this);
        Game.SaveLoadManager?.UnregisterFromSave(this);
    }

    /// <summary>
    /// Gives a loaded movable its saved id; later new ids stay above it.
    /// </summary>
    public void SetGlobalId(int globalId)
    {
        GlobalId = globalId;
        lastGlobalId = Mathf.Max(lastGlobalId, globalId);
    }

    public override void OnLeftClick()
    {
        if (Player.Me != null && Player.Me.ActiveMovable == null)
            Player.Me.MainSpawnPoint.RegisterMovable(this);
    }

    public virtual ISavePack SaveYourself() => new MovableSave().Set(this);
}
