/*
 * What a customer's behaviour offers the SushiCustomer that carries it: Init when the customer is
 * placed, an update every frame, the animation state to show, and Deinit when it is disposed.
 */
namespace Sushi
{
    public interface ICustomerBehaviour
    {
        void Init(SushiCustomer customer);

        void Deinit();

        void UpdateBehaviour();

        SushiCustomer.AnimationState GetAnimationState();
    }
}
