/*
 * A movable vessel that holds products; containerInCheckout marks one handed in at the checkout.
 */
using UnityEngine;

public class Container : Movable
{
    [SerializeField] private bool canContainProducts = true;

    public bool containerInCheckout;

    public bool CanContainProducts => canContainProducts;
}
