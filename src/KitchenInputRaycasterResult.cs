/*
 * Pairs a hit clickable with its hit point; default, a null clickable at the zero point, means
 * raycasting was blocked.
 */
using CS;
using UnityEngine;

public readonly struct KitchenInputRaycasterResult
{
    public readonly Clickable clickable;
    public readonly Vector3 hitPoint;

    public KitchenInputRaycasterResult(Clickable clickable, Vector3 hitPoint)
    {
        this.clickable = clickable;
        this.hitPoint = hitPoint;
    }
}
