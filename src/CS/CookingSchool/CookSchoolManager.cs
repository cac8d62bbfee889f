/*
 * Whether the cooking-school mode is on; in it, the player has only the abilities unlocked for it.
 */
namespace CS.CookingSchool
{
    public static class CookSchoolManager
    {
        public static bool Active { get; set; }
    }
}
