/*
 * How well each area (side) of a product is cooked; value is that of the area loaded last.
 */
using System.Collections.Generic;

[System.Serializable]
public class ThermalGoodness
{
    public List<float> areas = new List<float>();
    public float value;

    /// <summary>
    /// Makes the given area's goodness the current value; 0 for an area with none recorded.
    /// </summary>
    public void LoadArea(int area)
    {
        value = area < areas.Count ? areas[area] : 0f;
    }

    public ThermalGoodness Clone() => new ThermalGoodness { areas = new List<float>(areas), value = value };
}
