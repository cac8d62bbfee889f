/*
 * Perk that lengthens the kitchen's reach by PerksConstants.LongRangeMultipler.
 */
namespace CS
{
    public class LongRange : Perk
    {
    }
}
