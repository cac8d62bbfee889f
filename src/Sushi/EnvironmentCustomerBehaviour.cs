/*
 * Walks an environment customer along its points-of-interests chain from the saved progress, then
 * to its final destination, where it completes once. A day-phase change sends it straight to the
 * final destination. The chain is freed when the customer is deinitialised, which its controller
 * does once the behaviour completes.
 */
using System;

namespace Sushi
{
    public class EnvironmentCustomerBehaviour : ICustomerBehaviour
    {
        private const float Tolerance = 0.1f;

        public SushiCustomer Owner { get; private set; }

        private readonly EnvironmentCustomerBehaviourData data;
        private readonly SushiCustomersProvider.PointsOfInterestsChain chain;
        private Action<EnvironmentCustomerBehaviour> onCompleted;

        public EnvironmentCustomerBehaviour(EnvironmentCustomerBehaviourData data,
            Action<EnvironmentCustomerBehaviour> onCompleted, SushiCustomersProvider.PointsOfInterestsChain chain)
        {
            this.data = data;
            this.onCompleted = onCompleted;
            this.chain = chain;
        }

        public void Init(SushiCustomer customer)
        {
            Owner = customer;
            WalkOn();
        }

        public void Deinit()
        {
            chain.IsOccupied = false;
        }

        public void UpdateBehaviour()
        {
        }

        public SushiCustomer.AnimationState GetAnimationState() => SushiCustomer.AnimationState.Moving;

        public void OnCurrentDayPhaseChanged(SushiDayPhase currentPhase)
        {
            data.state = EnvironmentCustomerBehaviourData.State.Leaving;
            WalkOn();
        }

        private void WalkOn()
        {
            if (data.state != EnvironmentCustomerBehaviourData.State.Leaving && data.chainProgressIndex < chain.Points.Count)
            {
                data.state = EnvironmentCustomerBehaviourData.State.WalkingChain;
                Owner.MoveTo(chain.Points[data.chainProgressIndex].position, OnPointReached, Tolerance);
                return;
            }

            data.state = EnvironmentCustomerBehaviourData.State.Leaving;
            Owner.MoveTo(data.finalDestination, Complete, Tolerance);
        }

        private void OnPointReached()
        {
            data.chainProgressIndex++;
            WalkOn();
        }

        private void Complete()
        {
            onCompleted?.Invoke(this);
            onCompleted = null;
        }
    }
}
