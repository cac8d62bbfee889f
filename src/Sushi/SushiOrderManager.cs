/*
 * Tracks every customer order for the day, from creation through waiting for acceptance, active
 * cooking, and an end state of served, expired or declined. Orders are built from templates whose
 * set's recipe is unlocked. A per-frame coroutine counts down pending and active orders against
 * the sushi day clock and expires or declines them. Each state change raises an event carrying the
 * order id. Saving stores all orders plus the template ids on offer. Loading rebuilds them, then,
 * once every saveable has loaded, drops active orders that no living special customer is still
 * waiting on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Initialization;
using UnityEngine;
using Newtonsoft.Json;
using LanleTix;

namespace Sushi
{
    /// <summary>
    /// Timestamps on orders are all read from the same day clock, so remaining times and durations
    /// are plain differences of those values.
    /// </summary>
    public class SushiOrderManager : IInitializable, ISaveable
    {
        /// <summary>
        /// Every event passes the order's unique id, not the template id.
        /// </summary>
        public event Action<int> OrderCreated;
        public event Action<int> OrderPending;
        public event Action<int> OrderActivated;
        public event Action<int> OrderExpired;
        public event Action<int> OrderDeclined;
        public event Action<int> OrderRerolled;
        public event Action<int> OrderServed;

        private Coroutine updateRoutine;

        /// <summary>
        /// Holds orders in every state, including finished, expired and declined, until RemoveOrder
        /// drops them; it is keyed by order id.
        /// </summary>
        private readonly Dictionary<int, SushiOrder> allOrders = new Dictionary<int, SushiOrder>();
        /// <summary>
        /// Subset of allOrders in the Pending or Active state that Update counts down; the same
        /// object instances are shared with allOrders.
        /// </summary>
        private readonly List<SushiOrder> activeOrders = new List<SushiOrder>();

        /// <summary>
        /// Templates that random creation and rerolls choose from; rebuilt from configuration by
        /// PrepareAvailableOrders and pruned by ValidateAvailableOrders.
        /// </summary>
        private List<SushiOrderData> availableOrders = new List<SushiOrderData>();

        private float CurrentDayTime => Game.CurrentSushiGameService.SushiTime.DayRealtimeSeconds;
        private float TimeToAcceptOrder => Game.Configurations.Sushi.Orders.TimeToAcceptOrder;
        private List<int> GetAvailableOrderIds() => availableOrders.Select(availableOrder => availableOrder.UniqueId).ToList();

        public bool SaveInDefaultSave => false;
        public int SavePriority => 0;

        public bool Initialized { get; private set; }

        #region Save/Load

        /// <summary>
        /// Save payload for this manager; it is JSON only, so the binary hooks report nothing.
        /// </summary>
        [Serializable]
        private class SaveData : ISavePack, ILoadActionsHandler
        {
            public SushiOrder[] allOrders;
            public List<int> availableOrdersIds;

            public bool BinaryData(out int id, out byte[] data)
            {
                id = int.MinValue;
                data = null;
                return false;
            }

            public void DeserializeBinary(Dictionary<int, byte[]> data) { }

            public void BeforeSave() { }

            /// <summary>
            /// Hands the loaded payload to the live manager reached through the game service rather
            /// than through a captured reference.
            /// </summary>
            public void AfterLoad()
            {
                Game.CurrentSushiGameService.Orders.Load(this);
            }

            /// <summary>
            /// Runs after all saveables have loaded, so the customer controller consulted by the
            /// cleanup already holds its restored state.
            /// </summary>
            public void HandleAfterLoadAll()
            {
                Game.CurrentSushiGameService.Orders.HandleAfterLoadAll();
            }
        }

        /// <summary>
        /// Only ids, state and timestamps are serialized; Data is looked up again from DataUniqueId
        /// when loading.
        /// </summary>
        [Serializable]
        private class SushiOrder
        {
            [JsonProperty]
            public int OrderUniqueId { get; private set; }
            [JsonProperty]
            public int DataUniqueId { get; private set; }
            [JsonIgnore]
            public SushiOrderData Data { get; set; }
            [JsonProperty]
            public SushiOrderState CurrentState { get; set; }
            [JsonProperty]
            public float AppearanceTime { get; set; }
            [JsonProperty]
            public float StartTime { get; set; }
            [JsonProperty]
            public float EndTime { get; set; }

            /// <summary>
            /// Parameterless constructor used by the JSON deserializer, which then fills the
            /// JsonProperty members through their private setters.
            /// </summary>
            public SushiOrder()
            {

            }

            /// <summary>
            /// New orders start as AwaitingCustomer, with all timestamps at zero until a state
            /// method sets them.
            /// </summary>
            public SushiOrder(int orderUniqueId, int dataUniqueId)
            {
                OrderUniqueId = orderUniqueId;
                DataUniqueId = dataUniqueId;
                CurrentState = SushiOrderState.AwaitingCustomer;
            }

            public void ActivateOrder(float startTime)
            {
                StartTime = startTime;
                CurrentState = SushiOrderState.Active;
            }

            public void DeclineOrder(float endTime)
            {
                EndTime = endTime;
                CurrentState = SushiOrderState.Declined;
            }

            public void FinishOrder(float endTime)
            {
                EndTime = endTime;
                CurrentState = SushiOrderState.Finished;
            }

            public void ExpireOrder(float endTime)
            {
                EndTime = endTime;
                CurrentState = SushiOrderState.Expired;
            }

            public void SetPending(float appearanceTime)
            {
                AppearanceTime = appearanceTime;
                CurrentState = SushiOrderState.Pending;
            }
        }

        public ISavePack SaveYourself()
        {
            var saveData = new SaveData();
            saveData.allOrders = new SushiOrder[allOrders.Values.Count];
            // Copies the order references into a fixed-size array, so the saved pack and the
            // manager share the same order objects.
            allOrders.Values.CopyTo(saveData.allOrders, 0);
            saveData.availableOrdersIds = GetAvailableOrderIds();
            return saveData;
        }

        private void Load(SaveData saveData)
        {
            allOrders.Clear();
            availableOrders.Clear();
            activeOrders.Clear();

            foreach (SushiOrder savedOrder in saveData.allOrders)
            {
                // TryAdd keeps the first order seen for an id and ignores later duplicates.
                allOrders.TryAdd(savedOrder.OrderUniqueId, savedOrder);
            }

            var ordersConfig = Game.Configurations.Sushi.Orders;

            if (saveData.availableOrdersIds != null)
            {
                foreach (int uniqueId in saveData.availableOrdersIds)
                {
                    // Template ids are resolved against the current configuration in their saved
                    // order; one that no longer exists is left out.
                    var orderData = ordersConfig.GetOrder(uniqueId);
                    if (orderData != null)
                        availableOrders.Add(orderData);
                }
            }

            foreach (var sushiOrder in allOrders.Values)
            {
                var actualOrderData = ordersConfig.GetOrder(sushiOrder.DataUniqueId);

                if (actualOrderData != null)
                {
                    sushiOrder.Data = actualOrderData;
                }
                else
                {
                    // When a saved template id no longer exists in the configuration, the order
                    // keeps its id and state but takes a random template.
                    sushiOrder.Data = ordersConfig.Orders.RandomElement();
                }


                // Only Pending and Active orders go back into the countdown list; end states stay
                // in allOrders for queries.
                if (sushiOrder.CurrentState == SushiOrderState.Active || sushiOrder.CurrentState == SushiOrderState.Pending)
                {
                    activeOrders.Add(sushiOrder);
                }
            }
        }

        public void HandleAfterLoadAll()
        {
            // An empty list after load is treated as never prepared and rebuilt from unlocked
            // recipes.
            if (availableOrders.Count <= 0)
            {
                PrepareAvailableOrders();
            }

            RemoveActiveOrdersWithNoCustomers();
        }

        /// <summary>
        /// An active order survives only if some living special customer is in WaitingForOrder or
        /// WaitingForOrderAcceptance with that exact assigned order id. Removals are collected
        /// first, so activeOrders is not modified while it is being iterated.
        /// </summary>
        private void RemoveActiveOrdersWithNoCustomers()
        {
            var customersController = TemporalSingleton<SushiNPCManager>.Me.CustomersControllers
                .FirstOrDefault(x => x is SushiSpecialCustomersController);
            Utils.Assert(customersController != null);
            var customerBehaviourDatas = ((SushiSpecialCustomersController)customersController).GetAliveCustomersBehaviourDatas().ToArray();
            
            List<SushiOrder> ordersToRemove = new List<SushiOrder>();
            
            foreach (SushiOrder activeOrder in activeOrders)
            {
                bool validOrderFound = false;

                foreach (SpecialCustomerBehaviourData customersBehaviourData in customerBehaviourDatas)
                {
                    if ((customersBehaviourData.currentState == SpecialCustomerBehaviourData.State.WaitingForOrder
                        || customersBehaviourData.currentState == SpecialCustomerBehaviourData.State.WaitingForOrderAcceptance)
                        && customersBehaviourData.assignedOrderUniqueId == activeOrder.OrderUniqueId)
                    {
                        validOrderFound = true;
                        break;
                    }
                }

                if (!validOrderFound)
                {
                    ordersToRemove.Add(activeOrder);
                }
            }

            foreach (SushiOrder sushiOrder in ordersToRemove)
            {
                RemoveOrder(sushiOrder);
                Debug.LogWarning($"Removed order (id={sushiOrder.OrderUniqueId}) because it had no associated client.");
            }
        }

        #endregion

        /// <summary>
        /// Registers as a unique saveable and starts the per-frame loop that drives Update.
        /// </summary>
        public void Initialize(Action initialized)
        {
            Game.SaveLoadManager.RegisterToSaveAsUnique(this);
            updateRoutine = Game.Coroutines.StartCoroutine(UpdateRoutine());
            Initialized = true;
            initialized?.Invoke();
        }

        /// <summary>
        /// Clears the order collections and stops the loop; availableOrders is kept.
        /// </summary>
        public void Deinitialize()
        {
            Game.SaveLoadManager.UnregisterFromSave(this);
            activeOrders.Clear();
            allOrders.Clear();
            Game.Coroutines.StopCoroutine(updateRoutine);
            updateRoutine = null;
            Initialized = false;
        }

        /// <summary>
        /// Rebuilds the template list from scratch, keeping configuration order and only templates
        /// whose set the recipe service reports as unlocked.
        /// </summary>
        public void PrepareAvailableOrders()
        {
            void ReadData()
            {
                availableOrders.Clear();

                var orderTemplates = Game.Configurations.Sushi.Orders.Orders;
                var recipes = Game.CurrentSushiGameService.Recipes;

                foreach (var orderData in orderTemplates)
                {
                    if (recipes.IsUnlocked(orderData.Set))
                    {
                        availableOrders.Add(orderData);
                    }
                }
            }

            ReadData();
        }

        /// <summary>
        /// Drops templates whose set is no longer unlocked, walking backwards so RemoveAt does not
        /// skip entries. If nothing is left, the list is rebuilt from configuration.
        /// </summary>
        public void ValidateAvailableOrders() {
            var recipes = Game.CurrentSushiGameService.Recipes;
            for (int i = availableOrders.Count - 1; i >= 0; i--) {
                if (!recipes.IsUnlocked(availableOrders[i].Set)) {
                    availableOrders.RemoveAt(i);
                }
            }

            if (availableOrders.Count == 0) {
                PrepareAvailableOrders();
            }
        }

        private IEnumerator UpdateRoutine()
        {
            while (true)
            {
                Update();
                yield return null;
            }
        }

        public IEnumerable<int> GetActiveOrders() => activeOrders.Select(x => x.OrderUniqueId);
        /// <summary>
        /// Reads allOrders rather than activeOrders, because expired orders have already been
        /// dropped from the active list.
        /// </summary>
        public IEnumerable<int> GetExpiredOrders() => allOrders.Values.Where(x => x.CurrentState == SushiOrderState.Expired).Select(x => x.OrderUniqueId);

        public bool TryGetOrderState(int orderUniqueId, out SushiOrderState result) {
            if (TryGetOrder(orderUniqueId, out var order)) {
                result = order.CurrentState;
                return true;
            }

            result = SushiOrderState.Unknown;
            return false;
        }

        public bool TryGetOrderData(int orderUniqueId, out SushiOrderData result) {
            if (TryGetOrder(orderUniqueId, out var order)) {
                result = order.Data;
                return true;
            }

            result = null;
            return false;
        }

        /// <summary>
        /// Returns EndTime minus StartTime in any state, so an order that has not ended yet yields
        /// a meaningless negative or zero value.
        /// </summary>
        public bool TryGetOrderDuration(int orderUniqueId, out float duration) {
            if (TryGetOrder(orderUniqueId, out var order)) {
                duration = order.EndTime - order.StartTime;
                return true;
            }

            duration = 0;
            return false;
        }

        private bool TryGetOrder(int orderUniqueId, out SushiOrder result) {
            return allOrders.TryGetValue(orderUniqueId, out result);
        }

        public bool CanCreateOrderWithUnlockedSet()
        {
            return availableOrders.Count > 0;
        }

        /// <summary>
        /// Picks a template uniformly at random from the unlocked list;
        /// CanCreateOrderWithUnlockedSet should be checked first, because an empty list leaves
        /// nothing to choose.
        /// </summary>
        public int CreateRandomOrderWithUnlockedSet()
        {
            var chosenData = availableOrders.RandomElement();
            return CreateOrderWithData(chosenData);
        }

        private int CreateOrderWithData(SushiOrderData data) {
            // New ids are the highest existing id plus one, starting at 0 when there are no
            // orders; for example, with keys 0, 1 and 5 the next order gets 6.
            var order = new SushiOrder((allOrders.Count > 0 ? allOrders.Keys.Max() : -1) + 1, data.UniqueId);
            order.Data = data;
            allOrders.Add(order.OrderUniqueId, order);
            OrderCreated?.Invoke(order.OrderUniqueId);
            return order.OrderUniqueId;
        }

        /// <summary>
        /// Uses the first configured template whose Set is the given set, even if that set's recipe
        /// is locked.
        /// </summary>
        public int CreateOrderForSet(SushiSet set)
        {
            SushiOrderData orderData = null;

            foreach (var data in Game.Configurations.Sushi.Orders.Orders)
            {
                if (data.Set == set)
                {
                    orderData = data;
                    break;
                }
            }

            return CreateOrderWithData(orderData);
        }

        /// <summary>
        /// Rerolling needs the NotToday perk to be unlocked. Outside sandbox mode the perk must
        /// also still be usable, and the order must be Active.
        /// </summary>
        public bool CanRerollOrder(int orderUniqueId)
        {
            if (!SkillSystem.TryGetPerkUnlockedStatic(out NotToday notTodayPerk) || (!GameManager.Me.IsSandboxMode && !notTodayPerk.CanBeUsed))
            {
                return false;
            }

            if (!TryGetOrder(orderUniqueId, out var order))
            {
                return false;
            }

            return order.CurrentState == SushiOrderState.Active;
        }

        public int GetAvailableRerollsCount() {
            if (SkillSystem.TryGetPerkUnlockedStatic(out NotToday perk)) {
                return perk.UsageLeft;
            }

            return 0;
        }

        /// <summary>
        /// Replaces the template of an active order while keeping its order id. A new SushiOrder
        /// object takes the old one's place in both collections, and its timer restarts from the
        /// current day time.
        /// </summary>
        public void RerollOrder(int orderUniqueId)
        {
            if (!TryGetOrder(orderUniqueId, out var oldOrder))
            {
                return;
            }

            if (oldOrder.CurrentState != SushiOrderState.Active)
            {
                throw new InvalidOperationException("Can't reroll order if not active!");
            }

            if (!SkillSystem.TryGetPerkUnlockedStatic(out NotToday notTodayPerk) || (!GameManager.Me.IsSandboxMode && !notTodayPerk.CanBeUsed))
            {
                throw new InvalidOperationException("Can't reroll order because perk is not unlocked or is used for today.");
            }

            var listToChooseFrom = new List<SushiOrderData>(availableOrders);
            // Excludes the current template so the reroll always yields a different one; with two
            // templates, for example, the other one is always chosen.
            listToChooseFrom.RemoveAll(x => x.UniqueId == oldOrder.DataUniqueId);

            if (listToChooseFrom.Count < 1)
            {
                throw new InvalidOperationException("Can't reroll order if only one order template is available!");
            }
        
            if (!GameManager.Me.IsSandboxMode)
            {
                // The perk use is spent only after every check has passed and only outside sandbox
                // mode, so a failed reroll costs nothing.
                notTodayPerk.Use();
            }

            var chosenData = listToChooseFrom.RandomElement();
            var newOrder = new SushiOrder(oldOrder.OrderUniqueId, chosenData.UniqueId);
            newOrder.Data = chosenData;
            allOrders.Remove(oldOrder.OrderUniqueId);
            activeOrders.Remove(oldOrder);
            allOrders.Add(newOrder.OrderUniqueId, newOrder);
            activeOrders.Add(newOrder);
            newOrder.ActivateOrder(CurrentDayTime);
            // Raised with the unchanged id, so listeners see the same order with new data.
            OrderRerolled?.Invoke(oldOrder.OrderUniqueId);
        }

        public void RemoveOrder(int orderId)
        {
            Utils.Assert(TryGetOrder(orderId, out var order));
            RemoveOrder(order);
        }

        /// <summary>
        /// Removes the order entirely, so later queries for this id fail and GetExpiredOrders no
        /// longer lists it.
        /// </summary>
        private void RemoveOrder(SushiOrder order) {
            allOrders.Remove(order.OrderUniqueId);
            activeOrders.Remove(order);
        }

        public void SetOrderActive(int orderUniqueId)
        {
            if (TryGetOrder(orderUniqueId, out var order))
            {
                // The guard returns true when the order is already in the target state, which logs
                // an error and skips a repeated transition and its event.
                if(AssertOrderStateIsNot(order, SushiOrderState.Active))
                    return;
                // Activation does not add the order to activeOrders; it is expected to be there
                // already from SetOrderPending.
                order.ActivateOrder(CurrentDayTime);
                OrderActivated?.Invoke(orderUniqueId);
            }
        }

        public void SetOrderDeclined(int orderUniqueId)
        {
            if (TryGetOrder(orderUniqueId, out var order))
            {
                if(AssertOrderStateIsNot(order, SushiOrderState.Declined))
                    return;
                order.DeclineOrder(CurrentDayTime);
                activeOrders.Remove(order);
                OrderDeclined?.Invoke(orderUniqueId);
            }
        }

        public void SetOrderPending(int orderUniqueId)
        {
            if (TryGetOrder(orderUniqueId, out var order))
            {
                if(AssertOrderStateIsNot(order, SushiOrderState.Pending))
                    return;
                order.SetPending(CurrentDayTime);
                // Entering Pending is what puts an order into the countdown list; it is guarded
                // against being re-added while already Pending.
                activeOrders.Add(order);
                OrderPending?.Invoke(orderUniqueId);
            }
        }

        public float GetOrderRemainingTime(int orderUniqueId)
        {
            if (TryGetOrder(orderUniqueId, out var order))
            {
                return GetOrderRemainingTime(order);
            }
            return 0f;
        }

        /// <summary>
        /// Gives the full length of the current timer; for example, a base time of 60 with a 0.5
        /// perk bonus gives 90 for an Active order. A Pending order gets the configured acceptance
        /// window, and any other state gets 0.
        /// </summary>
        public float GetOrderMaxDuration(int orderUniqueId) {
            if (!TryGetOrder(orderUniqueId, out var order)) {
                return 0f;
            }

            if (order.CurrentState == SushiOrderState.Active) {
                float bonusTimeAddition = 0f;
                if (SkillSystem.TryGetPerkUnlockedStatic(out BePatient bePatient)) {
                    bonusTimeAddition = order.Data.BaseTime * bePatient.OrderTimePercentageAddition;
                }

                return order.Data.BaseTime + bonusTimeAddition;
            }

            if (order.CurrentState == SushiOrderState.Pending) {
                return TimeToAcceptOrder;
            }

            return 0f;
        }

        /// <summary>
        /// Active orders end at StartTime plus BaseTime plus the perk bonus; for example, a start
        /// of 100, base 60, bonus 0.5 and now 130 give 100 + 60 + 30 - 130 = 60. Pending orders end
        /// at AppearanceTime plus the acceptance window; an appearance at 200, a window of 15 and
        /// now 210 give 5. The result can go negative once the deadline passes.
        /// </summary>
        private float GetOrderRemainingTime(SushiOrder order)
        {
            if (order.CurrentState == SushiOrderState.Active)
            {
                float bonusTimeAddition = 0f;
                if (SkillSystem.TryGetPerkUnlockedStatic(out BePatient bePatient)) {
                    bonusTimeAddition = order.Data.BaseTime * bePatient.OrderTimePercentageAddition;
                }
                
                return (order.Data.BaseTime + order.StartTime) - CurrentDayTime + bonusTimeAddition;
            }
            
            if (order.CurrentState == SushiOrderState.Pending)
            {
                return order.AppearanceTime + TimeToAcceptOrder - CurrentDayTime;
            }

            return 0;
        }

        /// <summary>
        /// Returns a duration only for Finished or Expired orders, measured from activation to end;
        /// declined or ongoing orders give 0.
        /// </summary>
        public float GetOrderCompletionTime(int orderId)
        {
            if (TryGetOrder(orderId, out var order))
            {
                if(order.CurrentState == SushiOrderState.Finished || order.CurrentState == SushiOrderState.Expired)
                    return order.EndTime - order.StartTime;
            }

            return 0;
        }

        public void SetOrderServed(int orderUniqueId)
        {
            if (TryGetOrder(orderUniqueId, out var order))
            {
                if(AssertOrderStateIsNot(order, SushiOrderState.Finished))
                    return;
                order.FinishOrder(CurrentDayTime);
                activeOrders.Remove(order);
                OrderServed?.Invoke(orderUniqueId);
            }
        }

        /// <summary>
        /// When the day has no time limit nothing expires, and pending orders are never
        /// auto-declined.
        /// </summary>
        private void Update()
        {
            if (!Game.CurrentSushiGameService.SushiTime.TimeLimitEnabled)
                return;
            
            // Iterates backwards because both RemoveAt and SetOrderDeclined remove the current
            // entry from activeOrders.
            for (int i = activeOrders.Count - 1; i >= 0; i--)
            {
                SushiOrder order = activeOrders[i];

                if (GetOrderRemainingTime(order) <= 0f)
                {
                    if (order.CurrentState == SushiOrderState.Active)
                    {
                        if(AssertOrderStateIsNot(order, SushiOrderState.Expired))
                            return;
                        activeOrders.RemoveAt(i);
                        order.ExpireOrder(CurrentDayTime);
                        OrderExpired?.Invoke(order.OrderUniqueId);
                    }
                    else if (order.CurrentState == SushiOrderState.Pending)
                    {
                        // A pending order whose acceptance window has run out is declined rather
                        // than expired, which removes it from the list and raises OrderDeclined.
                        SetOrderDeclined(order.OrderUniqueId);
                    }
                    else
                    {
                        // Any other state found in the list is simply dropped from the countdown
                        // without an event.
                        activeOrders.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true, and logs the order ids with a stack trace, when the order already has the
        /// given state.
        /// </summary>
        private bool AssertOrderStateIsNot(SushiOrder order, SushiOrderState state)
        {
            if (order.CurrentState == state)
            {
                Debug.LogError($"Order (dataId={order.DataUniqueId}, orderId={order.OrderUniqueId}) is {state} when it should not be!\n{Environment.StackTrace}");
                return true;
            }

            return false;
        }
    }
}
