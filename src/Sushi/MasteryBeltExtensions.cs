/*
 * Compares belts by enum order and builds each belt's localization key from its number.
 */
namespace Sushi
{
    public static class MasteryBeltExtensions
    {
        public static bool IsContainedIn(MasteryBelt beltA, MasteryBelt beltB) => beltA <= beltB;

        public static string LocId(this MasteryBelt belt) => $"DLC_Sushi_BeltColor_{(int)belt}";
    }
}
