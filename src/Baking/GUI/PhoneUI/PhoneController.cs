/*
 * The in-game phone's screen: Active while the player has the phone open, when customers ignore
 * accept and decline presses.
 */
namespace Baking.GUI.PhoneUI
{
    public class PhoneController
    {
        public static PhoneController Me { get; } = new PhoneController();

        public bool Active { get; set; }
    }
}
