/*
 * Brings the special customers, each to a free checkout slot with an order of its own. After the
 * configured interval, as soon as the phase is Regular with time left, an order can be made from an
 * unlocked template and a slot is free, a random customer comes from a random spawn point with a
 * new order, and later leaves for a random final destination. A customer is disposed of when its
 * behaviour completes. Day-phase changes reach every customer. Save keeps each customer's prefab,
 * place, speed, behaviour data and slot index; Load replaces the customers with the saved ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sushi
{
    /// <summary>
    /// Each spawned customer is stored with its behaviour and that behaviour's data.
    /// </summary>
    public class SushiSpecialCustomersController :
        SushiCustomersController<(SpecialCustomerBehaviour behaviour, SpecialCustomerBehaviourData data)>
    {
        [Serializable]
        private class SaveData : ISushiCustomersControllerSaveData
        {
            public SavedCustomer[] customers;
        }

        /// <summary>
        /// The slot is kept as its index in CheckoutSlots and turned back into a slot on Load, so
        /// the list order must match between save and load.
        /// </summary>
        [Serializable]
        private class SavedCustomer
        {
            public string prefabId;
            public Vector3 position;
            public Quaternion rotation;
            public float speed;
            public int slotIndex;
            /// <summary>
            /// The live behaviour data object is saved, including its slot reference, which Load
            /// overwrites from slotIndex.
            /// </summary>
            public SpecialCustomerBehaviourData data;
        }

        public List<SushiCheckoutSlot> CheckoutSlots = new List<SushiCheckoutSlot>();

        private Coroutine spawnRoutine;

        public override void Init(Configuration.SushiCustomersConfiguration config, SushiCustomersProvider sushiCustomersProvider)
        {
            base.Init(config, sushiCustomersProvider);
            // base.Init comes first because StartCoroutine runs the routine up to its first yield
            // at once, and that first step already reads customersConfig.
            spawnRoutine = Game.Coroutines.StartCoroutine(SpawningRoutine());
        }

        public override void Deinit()
        {
            base.Deinit();
            Game.Coroutines.StopAndClearCoroutine(ref spawnRoutine);
        }

        public IEnumerable<SpecialCustomerBehaviourData> GetAliveCustomersBehaviourDatas() =>
            spawnedCustomersData.Values.Select(x => x.data);

        /// <summary>
        /// The interval counts from the previous spawn. For example, with a 30 s interval and every
        /// slot taken at 30 s, the routine waits until a slot frees, spawns, and then waits another
        /// 30 s.
        /// </summary>
        private IEnumerator SpawningRoutine()
        {
            var timeService = Game.CurrentSushiGameService.SushiTime;
            var orders = Game.CurrentSushiGameService.Orders;
            while (true)
            {
                yield return new WaitForSeconds(customersConfig.SpecialCustomerSpawnInterval);
                yield return new WaitUntil(() => timeService.Initialized &&
                                                 timeService.CurrentPhase == SushiDayPhase.Regular &&
                                                 !timeService.CurrentDayPhaseReachedTimeLimit() &&
                                                 orders.CanCreateOrderWithUnlockedSet() &&
                                                 CheckoutSlots.Any(x => !x.IsOccupied));
                var (spawnPoint, finalDestination) = customersProvider.GetRandomMovementSetup();
                var data = new SpecialCustomerBehaviourData
                {
                    currentState = SpecialCustomerBehaviourData.State.ApproachingCheckout,
                    assignedOrderUniqueId = orders.CreateRandomOrderWithUnlockedSet(),
                    targetCheckoutSlot = CheckoutSlots.First(x => !x.IsOccupied),
                    finalDestination = finalDestination,
                    reactToOrderTimer = customersConfig.ReactToOrderTime
                };
                Spawn(customersProvider.GetRandomCustomer(), spawnPoint, Quaternion.identity,
                    customersConfig.SpecialCustomerMovementSpeed, data);
            }
        }

        private void Spawn(SushiCustomer customer, Vector3 position, Quaternion rotation, float speed, SpecialCustomerBehaviourData data)
        {
            // The behaviour gets its own disposal callback, and the customer gets DisposeCustomer
            // as well, so either path can remove the customer.
            var behaviour = new SpecialCustomerBehaviour(data, () => DisposeCustomer(customer));
            customer.Init(position, rotation, transform, speed, behaviour, DisposeCustomer);
            spawnedCustomersData.Add(customer, (behaviour, data));
        }

        protected override void OnCurrentDayPhaseChanged(SushiDayPhase previous, SushiDayPhase current)
        {
            // The base handling runs before the phase is passed on to each customer's behaviour.
            base.OnCurrentDayPhaseChanged(previous, current);
            foreach (var customer in spawnedCustomersData.Values)
            {
                customer.behaviour.OnCurrentDayPhaseChanged(current);
            }
        }

        public override ISushiCustomersControllerSaveData Save()
        {
            return new SaveData
            {
                customers = spawnedCustomersData.Select(x => new SavedCustomer
                {
                    prefabId = x.Key.PrefabId,
                    position = x.Key.transform.position,
                    rotation = x.Key.transform.rotation,
                    speed = x.Key.MovementSpeed,
                    slotIndex = CheckoutSlots.IndexOf(x.Value.data.targetCheckoutSlot),
                    data = x.Value.data
                }).ToArray()
            };
        }

        public override void Load(ISushiCustomersControllerSaveData data)
        {
            // A pack of another type is ignored, and the current customers stay.
            if (!(data is SaveData saveData))
            {
                return;
            }

            // The existing customers are removed before the saved ones are spawned, so none are
            // doubled.
            CleanupExistingCustomers();
            foreach (var saved in saveData.customers)
            {
                // The slot reference is restored before Spawn because the new behaviour is built
                // from this data.
                saved.data.targetCheckoutSlot = CheckoutSlots[saved.slotIndex];
                Spawn(GetCustomer(saved.prefabId, customersProvider), saved.position, saved.rotation, saved.speed, saved.data);
            }
        }
    }
}
