/*
 * The player's hand. OnChangePlayerHandMovable is raised with false when a movable is taken into the
 * hand and with true (unregister) when it leaves the hand.
 */
using System;

public class PlayerHandSpawnPoint : SpawnPoint
{
    public event Action<IMovable, bool> OnChangePlayerHandMovable;

    public override void RegisterMovable(IMovable movable)
    {
        base.RegisterMovable(movable);
        OnChangePlayerHandMovable?.Invoke(movable, false);
    }

    public override void UnregisterMovable()
    {
        IMovable movable = spawn;
        base.UnregisterMovable();
        if (movable != null)
            OnChangePlayerHandMovable?.Invoke(movable, true);
    }
}
