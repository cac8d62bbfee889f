/*
 * Drives one special customer through a state machine whose state lives in a shared
 * SpecialCustomerBehaviourData. The customer walks to an assigned checkout slot, waits while the
 * player accepts or declines the pending order, waits for the dish, reacts to it, then walks to a
 * final destination. Init subscribes to the slot's spawn points and resumes movement from the
 * stored state, so a restored customer carries on where it stopped. UpdateBehaviour must then run
 * every frame to advance the timers and the input checks, and every transition goes through
 * ChangeState. Leaving waits on a coroutine until the sitting animation ends, CompleteBehaviour
 * signals the owner once, and Deinit releases the slot and any unfinished order.
 */
using System;
using JetBrains.Annotations;
using Sushi.Configuration;
using UnityEngine;
using LanleTix;
using Debug = UnityEngine.Debug;
using FormerlySerializedAsAttribute = UnityEngine.Serialization.FormerlySerializedAsAttribute;

namespace Sushi
{
    public class SpecialCustomerBehaviour : ICustomerBehaviour
    {
        public SushiCustomer Owner { get; private set; }
        /// <summary>
        /// Reads and writes the data object rather than a field here, so the state is saved with
        /// the data and a behaviour rebuilt from that data resumes in it.
        /// </summary>
        public SpecialCustomerBehaviourData.State CurrentState
        {
            get => data.currentState;
            private set => data.currentState = value;
        }

        public int AssignedOrderUniqueId => data.assignedOrderUniqueId;
        /// <summary>
        /// Stays null until TryCollectOrder serves a dish, because the serve call writes straight
        /// into the data.
        /// </summary>
        [CanBeNull]
        public OrderDishServeResult DishServeResult => data.dishServeResult;

        /// <summary>
        /// Raised by ChangeState only after the data already holds the new state.
        /// </summary>
        public event Action<SpecialCustomerBehaviourData.State> StateChanged;

        private readonly SushiCustomersConfiguration config;
        private readonly SpecialCustomerBehaviourData data;

        private static bool AreOrdersTimeLimited => Game.CurrentSushiGameService.SushiTime.TimeLimitEnabled;

        /// <summary>
        /// Written at the end of every UpdateStateMachine pass, so an accept or decline press
        /// counts if the cursor was over the customer on this frame or the previous one.
        /// </summary>
        private bool wasHovered;

        /// <summary>
        /// Set to null right after its first call in CompleteBehaviour, so completion is signalled
        /// at most once.
        /// </summary>
        private Action onBehaviourCompleted;
        /// <summary>
        /// Non-null only between TriggerStandingUp and the end of the sitting animation, or until
        /// Deinit stops it.
        /// </summary>
        private Coroutine waitingForEndSittingAnimationRoutine;

        /// <summary>
        /// Only stores references and reads the configuration; Init must follow before
        /// UpdateBehaviour or any event reaches this object.
        /// </summary>
        public SpecialCustomerBehaviour(SpecialCustomerBehaviourData behaviourData, Action onComplete)
        {
            this.data = behaviourData;
            this.onBehaviourCompleted = onComplete;
            this.config = Game.Configurations.Sushi.Customers;
        }

        /// <summary>
        /// Owner must be set before HandleStateInitialization, because that call may start moving
        /// the owner at once.
        /// </summary>
        public void Init(SushiCustomer customer)
        {
            Owner = customer;

            // A dish placed on any spawn point of the slot raises MovableRegistered, which lets a
            // waiting customer try to collect without waiting for the next frame.
            foreach (var spawnPoint in data.targetCheckoutSlot.SlotSpawnPoints)
            {
                spawnPoint.MovableRegistered += SpawnPointOnMovableRegistered;
            }

            // A new customer starts in ApproachingCheckout, while one rebuilt from saved data may
            // be in any later state and only needs movement restarted when it is walking.
            HandleStateInitialization();

            data.targetCheckoutSlot.SetOccupied(Owner, occupied: true); 
        }

        /// <summary>
        /// Unlike Init, this tolerates a null checkout slot, and it releases the slot only after
        /// the order has been cleaned up.
        /// </summary>
        public void Deinit()
        {
            CleanupOrderIfApplicable();
            wasHovered = false;
            // Stopping the leave routine here keeps HandleCustomerLeaving from running on a
            // deinitialised customer.
            Game.Coroutines.StopAndClearCoroutine(ref waitingForEndSittingAnimationRoutine);

            if (data.targetCheckoutSlot != null)
            {
                foreach (var spawnPoint in data.targetCheckoutSlot.SlotSpawnPoints)
                {
                    spawnPoint.MovableRegistered -= SpawnPointOnMovableRegistered;
                }
                
                data.targetCheckoutSlot.SetOccupied(owner: Owner, occupied: false);
            }
        }

        /// <summary>
        /// An order still Active or Pending would outlive its customer, so it is logged and
        /// removed. Unknown ids and orders in any other state are left untouched.
        /// </summary>
        private void CleanupOrderIfApplicable()
        {
            var orders = Game.CurrentSushiGameService.Orders;

            if (orders.TryGetOrderState(data.assignedOrderUniqueId, out var state))
            {
                if (state == SushiOrderState.Active || state == SushiOrderState.Pending)
                {
                    Debug.LogError($"Cleaning up ill-formed special customer (state={state})");
                    orders.RemoveOrder(data.assignedOrderUniqueId);
                }
            }
        }

        /// <summary>
        /// The two walking states need a MoveTo restarted and leaving its wait for the end of the
        /// sitting animation; the waiting and reacting states are advanced by UpdateBehaviour alone,
        /// and Invalid or unknown values throw.
        /// </summary>
        private void HandleStateInitialization()
        {
            switch (CurrentState)
            {
                case SpecialCustomerBehaviourData.State.ApproachingCheckout:
                    // Clicking is disabled while walking in and turned back on in
                    // OnReachedCheckout.
                    Owner.SushiCustomerClickable.enabled = false;
                    // The tight 0.05 tolerance puts the customer on the slot's target point before
                    // the order appears.
                    Owner.MoveTo(data.targetCheckoutSlot.NavMeshAgentTarget.position, OnReachedCheckout, tolerance: 0.05f);
                    break;
                case SpecialCustomerBehaviourData.State.HeadingToFinalDestination:
                    OnStateChangedToMoveToFinalDestination();
                    break;
                case SpecialCustomerBehaviourData.State.Leaving:
                    TriggerStandingUp();
                    break;
                
                case SpecialCustomerBehaviourData.State.Invalid:
                default:
                    throw new ArgumentOutOfRangeException();
                    
                case SpecialCustomerBehaviourData.State.WaitingForOrderAcceptance:
                case SpecialCustomerBehaviourData.State.WaitingForOrder:
                case SpecialCustomerBehaviourData.State.Done:
                case SpecialCustomerBehaviourData.State.ReactingToOrder:
                    // do nothing 
                    break;
            }
        }

        private void OnReachedCheckout()
        {
            Owner.SushiCustomerClickable.enabled = true;
            Owner.RotateTowards(data.targetCheckoutSlot.LookAtTarget);
            // The order becomes pending only on arrival, so the player cannot accept it while the
            // customer is still walking.
            data.SetOrderPending();

            ChangeState(SpecialCustomerBehaviourData.State.WaitingForOrderAcceptance);
        }

        /// <summary>
        /// The phase value passed in is not read; any phase change sends a customer still walking
        /// in straight to its final destination. A customer waiting on its order declines it and
        /// stands up, and later states carry on unchanged.
        /// </summary>
        public void OnCurrentDayPhaseChanged(SushiDayPhase newPhase)
        {
            switch (CurrentState)
            {
                case SpecialCustomerBehaviourData.State.ApproachingCheckout:
                    TriggerMoveToFinalDestination();
                    break;
                
                case SpecialCustomerBehaviourData.State.WaitingForOrderAcceptance:
                case SpecialCustomerBehaviourData.State.WaitingForOrder:
                    data.DeclineOrder();
                    TriggerStandingUp();
                    break;
                
                case SpecialCustomerBehaviourData.State.Invalid:
                default:
                    throw new ArgumentOutOfRangeException();
                    
                case SpecialCustomerBehaviourData.State.HeadingToFinalDestination:
                case SpecialCustomerBehaviourData.State.Done:
                case SpecialCustomerBehaviourData.State.ReactingToOrder:
                case SpecialCustomerBehaviourData.State.Leaving:
                    // do nothing 
                    break;
            }
        }

        /// <summary>
        /// Maps the behaviour state to the owner's animation: walking states move, waiting at the
        /// counter is idle, waiting for the dish sits, and leaving plays standing up.
        /// </summary>
        public SushiCustomer.AnimationState GetAnimationState()
        {
            switch (CurrentState)
            {
                case SpecialCustomerBehaviourData.State.Invalid:
                    return SushiCustomer.AnimationState.Invalid;
                
                case SpecialCustomerBehaviourData.State.ApproachingCheckout:
                case SpecialCustomerBehaviourData.State.HeadingToFinalDestination:
                    return SushiCustomer.AnimationState.Moving;

                case SpecialCustomerBehaviourData.State.WaitingForOrderAcceptance:
                case SpecialCustomerBehaviourData.State.Done:
                    return SushiCustomer.AnimationState.Idle;

                case SpecialCustomerBehaviourData.State.WaitingForOrder:
                    return SushiCustomer.AnimationState.SittingIdle;

                case SpecialCustomerBehaviourData.State.Leaving:
                    return SushiCustomer.AnimationState.StandingUp;

                case SpecialCustomerBehaviourData.State.ReactingToOrder:
                    return SushiCustomer.AnimationState.Reacting;

                default:
                    return SushiCustomer.AnimationState.Invalid;
            }
        }

        /// <summary>
        /// Always empty.
        /// </summary>
        public string GetReactionParamName() => string.Empty;

        public void UpdateBehaviour()
        {
            UpdateStateMachine();
        }

        /// <summary>
        /// Each handled state jumps to the ApproachingCheckout case with goto case, so every valid
        /// state ends by storing the hover flag for the next frame. Invalid and unknown states
        /// throw.
        /// </summary>
        private void UpdateStateMachine()
        {
            switch (CurrentState)
            {
                case SpecialCustomerBehaviourData.State.WaitingForOrderAcceptance:
                    ProcessWaitingForOrderAcceptance();
                    goto case SpecialCustomerBehaviourData.State.ApproachingCheckout;
                    
                case SpecialCustomerBehaviourData.State.WaitingForOrder:
                    ProcessWaitingForOrder();
                    goto case SpecialCustomerBehaviourData.State.ApproachingCheckout;
                    
                case SpecialCustomerBehaviourData.State.HeadingToFinalDestination:
                    // For example, with a configured WatchdogTimer of 30, a customer who has not
                    // arrived 30 seconds after heading out is completed and removed.
                    data.watchdogTimer -= Time.deltaTime;
                    if (data.watchdogTimer <= 0f)
                    {
                        // the customer has been trying to reach a final destination for too long, might have gotten stuck
                        // we need to remove him forcefully
                        CompleteBehaviour();
                    }
                    goto case SpecialCustomerBehaviourData.State.ApproachingCheckout;
                
                case SpecialCustomerBehaviourData.State.ReactingToOrder:
                    // When this countdown reaches zero the reaction ends and the customer heads
                    // for its final destination.
                    data.reactToOrderTimer -= Time.deltaTime;
                    if (data.reactToOrderTimer <= 0f)
                    {
                        TriggerMoveToFinalDestination();
                    }
                    goto case SpecialCustomerBehaviourData.State.ApproachingCheckout;
                
                case SpecialCustomerBehaviourData.State.Invalid:
                default:
                    throw new ArgumentOutOfRangeException();
                    
                case SpecialCustomerBehaviourData.State.ApproachingCheckout:
                case SpecialCustomerBehaviourData.State.Done:
                case SpecialCustomerBehaviourData.State.Leaving:
                    wasHovered = Owner.SushiCustomerClickable.IsHovered;
                    break;
            }
        }

        /// <summary>
        /// Runs as the callback of the leave routine once the sitting animation has ended; the
        /// handle is cleared first so TriggerStandingUp later finds it null.
        /// </summary>
        private void HandleCustomerLeaving()
        {
            Game.Coroutines.StopAndClearCoroutine(ref waitingForEndSittingAnimationRoutine);
            ChangeState(SpecialCustomerBehaviourData.State.HeadingToFinalDestination);
            OnStateChangedToMoveToFinalDestination();
        }

        /// <summary>
        /// A Pending order is ignored while the phone UI is open or the customer is not hovered, so
        /// clicks elsewhere never accept. When both buttons go down on the same frame, accept wins.
        /// The local orderState is updated so the checks below act on the choice in the same frame,
        /// and an order that is already Active moves straight to WaitingForOrder.
        /// </summary>
        private void ProcessWaitingForOrderAcceptance()
        {
            var orderState = data.GetOrderState();

            if (orderState == SushiOrderState.Pending)
            {
                if (Baking.GUI.PhoneUI.PhoneController.Me.Active)
                {
                    return;
                }

                if (!(wasHovered || Owner.SushiCustomerClickable.IsHovered))
                {
                    return;
                }

                var acceptPressed = Game.Input.LeftClick.GetButtonDown(isGameplay: true, actionOverrideId: config.AcceptActionHintLocKey);
                var declinePressed = Game.Input.SortPrevious.GetButtonDown(isGameplay: true, actionOverrideId: config.DeclineActionHintLocKey);

                if (acceptPressed)
                {
                    data.AcceptOrder();
                    orderState = SushiOrderState.Active;
                }
                else if(declinePressed)
                {
                    data.DeclineOrder();
                    orderState = SushiOrderState.Declined;
                }
            }

            if (orderState == SushiOrderState.Active)
            {
                ChangeState(SpecialCustomerBehaviourData.State.WaitingForOrder);
                // A matching dish may already be at the slot, so serving is tried right away
                // instead of waiting for a spawn-point event.
                TryCollectOrder();
            }

            // Covers a decline made just now and one made elsewhere, such as by a phase change.
            if (orderState == SushiOrderState.Declined)
            {
                TriggerStandingUp();
            }
        }

        private void DismissIfApplicable()
        {
            if (data.currentState == SpecialCustomerBehaviourData.State.WaitingForOrder || 
                data.currentState == SpecialCustomerBehaviourData.State.WaitingForOrderAcceptance)
            {
                data.DeclineOrder();
                TriggerStandingUp();
            }
        }

        /// <summary>
        /// Any order state other than Active, for example declined or removed, makes the customer
        /// stand up and leave.
        /// </summary>
        private void ProcessWaitingForOrder()
        {
            var orderState = data.GetOrderState();

            if (orderState == SushiOrderState.Active)
            {
                TryCollectOrder();
                return;
            }
        
            TriggerStandingUp();
        }

        /// <summary>
        /// The result is written straight into the data so it is saved with the customer; only a
        /// successful serve starts the reaction.
        /// </summary>
        private void TryCollectOrder()
        {
            if (SushiDishServeMethods.TryServeOrderDish(AssignedOrderUniqueId, data.targetCheckoutSlot, 
                out data.dishServeResult))
            {
                ChangeState(SpecialCustomerBehaviourData.State.ReactingToOrder);
            }
        }

        private void TriggerMoveToFinalDestination()
        {
            ChangeState(SpecialCustomerBehaviourData.State.HeadingToFinalDestination);
            OnStateChangedToMoveToFinalDestination();
        }

        /// <summary>
        /// Any routine still running is stopped and logged, so only one HandleCustomerLeaving can
        /// fire per leave.
        /// </summary>
        private void TriggerStandingUp()
        {
            if (waitingForEndSittingAnimationRoutine != null)
            {
                Debug.LogError("\"waitingForEndSittingAnimationRoutine\" should be null when \"TriggerStandingUp\" is called!");
                Game.Coroutines.StopAndClearCoroutine(ref waitingForEndSittingAnimationRoutine);
            }

            ChangeState(SpecialCustomerBehaviourData.State.Leaving);
            
            waitingForEndSittingAnimationRoutine = Game.Coroutines.StartWaitForPredicate(() => !Owner.IsInSittingAnimation(), HandleCustomerLeaving, 0f);
        }

        /// <summary>
        /// The watchdog restarts each time the walk to the final destination starts, including
        /// after a load. The loose 5 tolerance completes the walk without reaching the exact point.
        /// </summary>
        private void OnStateChangedToMoveToFinalDestination()
        {
            data.watchdogTimer = config.WatchdogTimer;
            Owner.MoveTo(data.finalDestination, CompleteBehaviour, tolerance: 5f);
        }

        /// <summary>
        /// A second call throws once the state is Done, and the callback is invoked before being
        /// cleared, so the owner is notified exactly once.
        /// </summary>
        private void CompleteBehaviour()
        {
            if (data.currentState == SpecialCustomerBehaviourData.State.Done)
            {
                throw new InvalidOperationException("Cannot complete behaviour when it's done");
            }

            ChangeState(SpecialCustomerBehaviourData.State.Done);
            
            onBehaviourCompleted?.Invoke();
            onBehaviourCompleted = null;
        }

        private void ChangeState(SpecialCustomerBehaviourData.State newState)
        {
            CurrentState = newState;
            StateChanged?.Invoke(newState);
        }

        /// <summary>
        /// Ignored in every state but WaitingForOrder, so a dish placed early or late does not
        /// start a serve.
        /// </summary>
        private void SpawnPointOnMovableRegistered(IMovable movable)
        {
            if (CurrentState != SpecialCustomerBehaviourData.State.WaitingForOrder)
            {
                return;
            }
            
            // the order has been placed - let the customer decide if the dish is for him and try serving it
            TryCollectOrder();
        }

        public string GetDebugString() => CurrentState.ToString();
    }
}
