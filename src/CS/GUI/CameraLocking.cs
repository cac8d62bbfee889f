/*
 * The state of a camera lock transition, which blocks clicks and the pause menu.
 */
namespace CS.GUI
{
    public static class CameraLocking
    {
        public static bool BlockClick { get; set; }

        public static bool LockedOrLocking { get; set; }
    }
}
