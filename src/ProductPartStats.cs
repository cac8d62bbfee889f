/*
 * The state of one product piece: which product it is, how much of it, and how well it is cooked.
 */
[System.Serializable]
public class ProductPartStats
{
    public int productID;
    public float quantity;
    public ThermalGoodness thermalGoodness = new ThermalGoodness();

    /// <summary>
    /// A copy holding ratio of the quantity, for a piece split off this one.
    /// </summary>
    public ProductPartStats Clone(float ratio)
    {
        return new ProductPartStats
        {
            productID = productID,
            quantity = quantity * ratio,
            thermalGoodness = thermalGoodness.Clone()
        };
    }
}
