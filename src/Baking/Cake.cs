/*
 * A cake; hovering it disables the pick-mode toggle.
 */
namespace Baking
{
    public class Cake : MelteNix.Kitchen.Interactive.Product
    {
    }
}
