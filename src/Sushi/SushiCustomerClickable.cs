/*
 * The clickable part of a customer, beside its collider on the clickable layer: the kitchen input
 * hovers it like any clickable, and a special customer reads IsHovered to take accept and decline
 * presses.
 */
namespace Sushi
{
    public class SushiCustomerClickable : Clickable
    {
    }
}
