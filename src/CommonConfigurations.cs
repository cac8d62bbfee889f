/*
 * The kitchen's common settings: input, products unlocked at start, perk constants and the perks.
 */
using System.Collections.Generic;

[System.Serializable]
public class CommonConfigurations
{
    public KitchenInputConfiguration KitchenInput = new KitchenInputConfiguration();
    public ProductsConfiguration Products = new ProductsConfiguration();
    public PerksConstants PerksConstants = new PerksConstants();

    [System.NonSerialized]
    public List<Perk> Perks = new List<Perk>();
}
