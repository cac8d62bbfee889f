/*
 * Anything that can be picked up, carried and thrown.
 */
using UnityEngine;

public interface IMovable
{
    GameObject gameObject { get; }

    bool IsAutoThrown { get; }

    PhysicsController PhysicsController { get; }
}
