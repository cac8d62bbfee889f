/*
 * Spawns ambient customers that walk a chain of points of interest, one customer per unoccupied
 * chain, and saves and restores them. A coroutine waits for the regular day phase, pauses a random
 * interval, spawns one customer and starts a fresh copy of itself. Each customer is tracked with
 * its behaviour and data in the base dictionary and is disposed when its behaviour completes or it
 * reaches its final destination. Save writes parallel arrays indexed by customer, and Load checks
 * them, clears the current customers and rebuilds each one, skipping any whose chain is missing or
 * taken.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using LanleTix;

namespace Sushi
{
    public class SushiEnvironmentCustomerController : SushiCustomersController<SushiEnvironmentCustomerController.CustomerRecord>
    {
        /// <summary>
        /// The arrays are parallel: index i in each one describes the same customer.
        /// </summary>
        [Serializable]
        private class SaveData : ISushiCustomersControllerSaveData
        {
            public float[] speeds;
            public string[] prefabIds;
            public Vector3[] positions;
            public Quaternion[] rotations;
            public EnvironmentCustomerBehaviourData[] behavioursData;
        }

        /// <summary>
        /// Holds the behaviour so phase changes can reach it, and the data so Save can write it
        /// out.
        /// </summary>
        public class CustomerRecord
        {
            public readonly EnvironmentCustomerBehaviour behaviour;
            public readonly EnvironmentCustomerBehaviourData data;

            public CustomerRecord(EnvironmentCustomerBehaviour behaviour, EnvironmentCustomerBehaviourData data)
            {
                this.behaviour = behaviour;
                this.data = data;
            }
        }

        private Coroutine activeSpawnCoroutine;

        public override void Init(Configuration.SushiCustomersConfiguration config, SushiCustomersProvider sushiCustomersProvider)
        {
            base.Init(config, sushiCustomersProvider);
            
            // The handle is kept so Deinit can stop spawning.
            activeSpawnCoroutine = Game.Coroutines.StartCoroutine(CustomerSpawningRoutine());
        }

        public override void Deinit()
        {
            base.Deinit();
            Game.Coroutines.StopAndClearCoroutine(ref activeSpawnCoroutine);
        }

        private IEnumerator CustomerSpawningRoutine()
        {
            var timeService = Game.CurrentSushiGameService.SushiTime;
            // Spawning waits until the time service is initialised, the phase is Regular and that
            // phase has not reached its time limit.
            yield return new WaitUntil(() => timeService.Initialized && 
                                             timeService.CurrentPhase == SushiDayPhase.Regular && 
                                             !timeService.CurrentDayPhaseReachedTimeLimit());
            
            yield return new WaitForSeconds(customersConfig.GetRandomEnvironmentCustomerSpawnInterval());

            SpawnCustomer();

            // Instead of looping, a fresh copy is started and its handle stored, so Deinit always
            // stops the instance that is currently running.
            activeSpawnCoroutine = Game.Coroutines.StartCoroutine(CustomerSpawningRoutine());
        }

        private void SpawnCustomer()
        {
            //take spawn and final destination postion
            var (spawnPoint, finalDestination) = customersProvider.GetRandomMovementSetup();

            //pick a random unoccupied points of interest chain
            var pointsOfInterestsChain = customersProvider.PointsOfInterestsChains.RandomElement(x => !x.IsOccupied);
            // When every chain is occupied nothing spawns this round, and the routine still
            // restarts for the next attempt.
            if (pointsOfInterestsChain == null)
            {
                return;
            }

            //prepare PointsOfInterestsChain and NPC behavior
            var behaviourData = new EnvironmentCustomerBehaviourData()
            {
                state = EnvironmentCustomerBehaviourData.State.JustSpawned,
                finalDestination = finalDestination,
                pointOfInterests = pointsOfInterestsChain.Type,
                chainProgressIndex = 0
            };

            // The chain is marked occupied before the behaviour is built, so later spawns or loads
            // skip it.
            pointsOfInterestsChain.IsOccupied = true;

            var behaviour = new EnvironmentCustomerBehaviour(behaviourData, OnBehaviourCompleted, pointsOfInterestsChain);
            var movementSpeed = customersConfig.GetRandomEnvironmentCustomerMovementSpeed();
            
            //instantiate customer
            var customer = customersProvider.GetRandomCustomer();
            // Both the behaviour's completion and reaching the final destination lead to
            // OnCustomerReachedFinalDestination, which disposes the customer.
            customer.Init(spawnPoint, Quaternion.identity, transform, movementSpeed, behaviour, OnCustomerReachedFinalDestination);
            spawnedCustomersData.Add(customer, new CustomerRecord(behaviour, behaviourData));
        }

        /// <summary>
        /// Adapts the behaviour callback to the customer-based handler through the behaviour's
        /// Owner.
        /// </summary>
        private void OnBehaviourCompleted(EnvironmentCustomerBehaviour behaviour)
        {
            OnCustomerReachedFinalDestination(behaviour.Owner);
        }

        public override ISushiCustomersControllerSaveData Save()
        {
            // Keys and Values of a Dictionary enumerate in the same order while it is unchanged,
            // so index i in every array built below refers to the same customer.
            var customerReferences = spawnedCustomersData.Keys;

            var positions = customerReferences
                .Select(x => x.transform.position)
                .ToArray();
            
            var rotations = customerReferences
                .Select(x => x.transform.rotation)
                .ToArray();

            return new SaveData()
            {
                prefabIds = customerReferences.Select(x => x.PrefabId).ToArray(),
                positions = positions, 
                rotations = rotations,
                behavioursData = spawnedCustomersData.Values.Select(x => x.data).ToArray(),
                speeds = customerReferences.Select(x => x.MovementSpeed).ToArray()
            };
        }

        public override void Load(ISushiCustomersControllerSaveData data)
        {
            // Null data or data of another controller's save type leaves current customers
            // untouched.
            if (data == null || !IsSaveDataTypeValid(data))
            {
                return;
            }
            
            var saveData = (SaveData) data;
            // When the data is unusable nothing is loaded and current customers stay.
            if (IsSaveInvalid(saveData))
            {
                return;
            }
            
            // Existing customers are cleared only after the data has passed both checks.
            CleanupExistingCustomers();
            // The count comes from positions, whose length the size check has matched to prefab
            // ids, rotations, speeds and behaviour data.
            var npcsCount = saveData.positions.Length;
            for (var i = 0; i < npcsCount; i++)
            {
                LoadNpc(saveData, i);
            }
        }

        private void LoadNpc(SaveData saveData, int npcIndex)
        {
            var prefabId = saveData.prefabIds[npcIndex];
            var position = saveData.positions[npcIndex];
            var rotation = saveData.rotations[npcIndex];
            var speed = saveData.speeds[npcIndex];
            var behaviourData = saveData.behavioursData[npcIndex];

            // The saved customer is skipped when its chain no longer exists or is already taken;
            // on success the chain is marked occupied.
            if (!TrySetCorrectPoi(behaviourData, out var chain))
            {
                return;
            }

            var behaviour = new EnvironmentCustomerBehaviour(behaviourData, OnBehaviourCompleted, chain);
        
            var customer = GetCustomer(prefabId, customersProvider);
            customer.Init(position, rotation, transform, speed, behaviour, OnCustomerReachedFinalDestination);
            spawnedCustomersData.Add(customer, new CustomerRecord(behaviour, behaviourData));
        }

        private bool TrySetCorrectPoi(EnvironmentCustomerBehaviourData behaviourData, out SushiCustomersProvider.PointsOfInterestsChain matchingPoiData)
        {
            // Matches the first chain whose Type equals the saved pointOfInterests value.
            matchingPoiData = customersProvider.PointsOfInterestsChains
                .FirstOrDefault(x => x.Type == behaviourData.pointOfInterests);

            if (matchingPoiData == null)
            {
                return false;
            }
            
            if (matchingPoiData.IsOccupied)
            {
                return false;
            }
            matchingPoiData.IsOccupied = true;
            return true;
        }

        private void OnCustomerReachedFinalDestination(SushiCustomer customer)
        {
            DisposeCustomer(customer);
        }

        /// <summary>
        /// Returns true for unusable data, meaning null collections or differing lengths; each
        /// check logs its own error.
        /// </summary>
        private static bool IsSaveInvalid(SaveData data)
        {
            if (!CheckCollectionsNonNull(data)) return true;

            if (!CheckCollectionSizes(data)) return true;
            return false;
        }

        /// <summary>
        /// Forwards only the new phase to every tracked behaviour.
        /// </summary>
        protected override void OnCurrentDayPhaseChanged(SushiDayPhase previousPhase, SushiDayPhase currentPhase)
        {
            base.OnCurrentDayPhaseChanged(previousPhase, currentPhase);

            foreach (var customerData in spawnedCustomersData.Values)
            {
                customerData.behaviour.OnCurrentDayPhaseChanged(currentPhase);
            }
        }

        /// <summary>
        /// Any other implementation of the save interface is logged and refused.
        /// </summary>
        private static bool IsSaveDataTypeValid(ISushiCustomersControllerSaveData data)
        {
            if (data is SaveData)
            {
                return true;
            }
            
            Debug.LogError($"Tried to load {nameof(SushiSpecialCustomersController)} with data of " +
                           $"type {data.GetType().FullName}. This is not allowed and no loading will occur.");
            return false;
        }

        private static bool CheckCollectionsNonNull(SaveData saveData)
        {
            var validity = saveData.behavioursData != null &&
                           saveData.prefabIds != null && 
                           saveData.positions != null && 
                           saveData.rotations != null &&
                           saveData.speeds != null;
            
            if (!validity)
            {
                Debug.LogError($"Error occurred during load of {nameof(SushiSpecialCustomersController)}. " +
                               $"Some Save collections are null! Will not load NPCs.");                
            }

            return validity;
        }

        private static bool CheckCollectionSizes(SaveData saveData)
        {
            // For example, lengths 3, 3, 2, 3 and 3 give min 2 and max 3, so the data is rejected;
            // equal min and max means all five lengths match.
            var minSize = Mathf.Min(saveData.prefabIds.Length,
                                                   saveData.positions.Length,
                                                   saveData.rotations.Length,
                                                   saveData.speeds.Length,
                                                   saveData.behavioursData.Length);
            var maxSize = Mathf.Max(saveData.prefabIds.Length,
                saveData.positions.Length,
                saveData.rotations.Length,
                saveData.speeds.Length,
                saveData.behavioursData.Length);
                
            var validity = minSize == maxSize;
            
            if (!validity)
            {
                Debug.LogError($"Error occurred during load of {nameof(SushiSpecialCustomersController)}. " +
                               $"Save collections are of different size (min={minSize}, max={maxSize})! Will not load NPCs.");
            }

            return validity;
        }
    }
}
