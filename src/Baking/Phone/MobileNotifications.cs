/*
 * The kitchen's phone-notification service; it has no work of its own beyond the service hooks.
 */
namespace Baking.Phone
{
    public class MobileNotifications : KitchenService
    {
    }
}
