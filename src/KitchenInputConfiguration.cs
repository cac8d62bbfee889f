/*
 * Hover and throw settings of the kitchen input.
 */
using UnityEngine;

/// <summary>
/// Serialized kitchen input settings exposed read-only. clickableLayer is stored as an int and
/// converts implicitly to a LayerMask, so it holds the mask's bit value rather than a layer index.
/// </summary>
[System.Serializable]
public class KitchenInputConfiguration
{
    [SerializeField] private int clickableLayer;
    [SerializeField] private float maxHoverRange;
    [SerializeField] private float hoverRangeStep;
    [SerializeField] private float throwForceAddSpeed;
    [SerializeField] private float throwForceMin;
    [SerializeField] private float throwForceMax;

    public LayerMask ClickableLayer => clickableLayer;
    public float MaxHoverRange => maxHoverRange;
    public float HoverRangeStep => hoverRangeStep;
    public float ThrowForceAddSpeed => throwForceAddSpeed;
    public float ThrowForceMin => throwForceMin;
    public float ThrowForceMax => throwForceMax;
}
