/*
 * The player's mastery belts, from the lowest (None) upward.
 */
namespace Sushi
{
    public enum MasteryBelt
    {
        None = 0,
        White,
        Yellow,
        Orange,
        Green,
        Brown,
        Black
    }
}
