/*
 * Multipliers the kitchen perks apply, read from the common configuration.
 */
using UnityEngine;

[System.Serializable]
public class PerksConstants
{
    public static PerksConstants Me => Game.Configurations.Common.PerksConstants;

    [SerializeField] private float longRangeMultipler = 1f;
    [SerializeField] private float quickStepsMultipler = 1f;

    public float LongRangeMultiplier => longRangeMultipler;
    public float QuickStepsMultiplier => quickStepsMultipler;
}
