/*
 * What a gacha roll did; None is the result of a roll that produced nothing.
 */
namespace Sushi
{
    public enum GachaResultType
    {
        None = 0,
        Unlock,
        Upgrade
    }
}
