/*
 * The saved state of one special customer: its behaviour state, its order, its checkout slot (a
 * scene object, so not saved: the controller saves the slot's index), its timers and where it
 * leaves to. The order methods pass the customer's choices on to the order manager.
 */
using System;
using UnityEngine;

namespace Sushi
{
    [Serializable]
    public class SpecialCustomerBehaviourData
    {
        public enum State
        {
            Invalid = 0,
            ApproachingCheckout,
            WaitingForOrderAcceptance,
            WaitingForOrder,
            ReactingToOrder,
            HeadingToFinalDestination,
            Leaving,
            Done
        }

        public State currentState;
        public int assignedOrderUniqueId;
        public OrderDishServeResult dishServeResult;
        [NonSerialized] public SushiCheckoutSlot targetCheckoutSlot;
        public float watchdogTimer;
        public float reactToOrderTimer;
        public Vector3 finalDestination;

        private static SushiOrderManager Orders => Game.CurrentSushiGameService.Orders;

        public void SetOrderPending() => Orders.SetOrderPending(assignedOrderUniqueId);

        public void AcceptOrder() => Orders.SetOrderActive(assignedOrderUniqueId);

        public void DeclineOrder() => Orders.SetOrderDeclined(assignedOrderUniqueId);

        /// <summary>
        /// Unknown once the order is gone.
        /// </summary>
        public SushiOrderState GetOrderState()
        {
            Orders.TryGetOrderState(assignedOrderUniqueId, out var state);
            return state;
        }
    }
}
