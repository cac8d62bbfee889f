/*
 * The states of an order. Saves hold them as numbers, so the order of the values is fixed.
 */
namespace Sushi
{
    public enum SushiOrderState
    {
        Unknown,
        AwaitingCustomer,
        Pending,
        Active,
        Finished,
        Expired,
        Declined
    }
}
