/*
 * A slot that holds one movable. Registering places the movable at the slot and parents it there,
 * then raises MovableRegistered; UnregisterMovable releases it.
 */
using System;
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    public IMovable spawn { get; private set; }

    public event Action<IMovable> MovableRegistered;

    public virtual void RegisterMovable(IMovable movable)
    {
        spawn = movable;
        movable.gameObject.transform.SetParent(transform, false);
        movable.gameObject.transform.localPosition = Vector3.zero;
        MovableRegistered?.Invoke(movable);
    }

    public virtual void UnregisterMovable()
    {
        if (spawn == null)
            return;
        spawn.gameObject.transform.SetParent(null, true);
        spawn = null;
    }
}
