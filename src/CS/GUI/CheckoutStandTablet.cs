/*
 * The checkout tablet; kitchen raycasts are blocked while it is not idle.
 */
namespace CS.GUI
{
    public static class CheckoutStandTablet
    {
        public static bool Idle { get; set; } = true;
    }
}
