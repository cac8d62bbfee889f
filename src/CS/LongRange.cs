/*
 * Perk that lengthens the kitchen's reach by PerksConstants.LongRangeMultiplier.
 */
namespace CS
{
    public class LongRange : Perk
    {
    }
}
