/*
 * A movable vessel that holds products; containerInCheckout marks one handed in at the checkout.
 * A movable whose collider enters the container's trigger lies in it until it leaves again, unless
 * it has entered another container meanwhile.
 */
using UnityEngine;

public class Container : Movable
{
    [SerializeField] private bool canContainProducts = true;

    public bool containerInCheckout;

    public bool CanContainProducts => canContainProducts;

    // Both sides are told: a message whose other collider is a trigger is about that trigger, not this container's.
    private void OnTriggerEnter(Collider other)
    {
        Movable movable = other.GetComponentInParent<Movable>();
        if (!other.isTrigger && movable != null && movable != this)
            movable.PhysicsController.ContainsTriggerContainer = this;
    }

    private void OnTriggerExit(Collider other)
    {
        Movable movable = other.GetComponentInParent<Movable>();
        if (!other.isTrigger && movable != null && movable.PhysicsController.ContainsTriggerContainer == this)
            movable.PhysicsController.ContainsTriggerContainer = null;
    }
}
