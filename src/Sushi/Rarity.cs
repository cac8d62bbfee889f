/*
 * A recipe's rarity; Unknown stands for no rarity picked.
 */
namespace Sushi
{
    public enum Rarity
    {
        Unknown = 0,
        Common,
        Rare,
        Epic
    }
}
