/*
 * The scene's source of customers and of the places they walk. Customers are built by the prefab
 * builders the scene registers under their prefab ids, and destroyed when disposed of. A movement
 * setup is a random spawn point and a random final destination; the points-of-interests chains
 * are the walks environment customers take, one customer per chain at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Sushi
{
    public class SushiCustomersProvider : MonoBehaviour
    {
        public enum PointsOfInterestsType
        {
            Street,
            ShopWindow,
            Park
        }

        [Serializable]
        public class PointsOfInterestsChain
        {
            public PointsOfInterestsType Type;
            public List<Transform> Points = new List<Transform>();

            public bool IsOccupied { get; set; }
        }

        public List<Transform> SpawnPoints = new List<Transform>();
        public List<Transform> FinalDestinations = new List<Transform>();
        public List<PointsOfInterestsChain> PointsOfInterestsChains = new List<PointsOfInterestsChain>();

        private readonly Dictionary<string, Func<SushiCustomer>> prefabs = new Dictionary<string, Func<SushiCustomer>>();

        public void AddPrefab(string prefabId, Func<SushiCustomer> build)
        {
            prefabs[prefabId] = build;
        }

        public SushiCustomer GetCustomer(string prefabId)
        {
            if (!prefabs.TryGetValue(prefabId, out var build))
            {
                throw new InvalidOperationException($"No customer prefab with id {prefabId}");
            }

            var customer = build();
            customer.PrefabId = prefabId;
            return customer;
        }

        public SushiCustomer GetRandomCustomer() => GetCustomer(prefabs.Keys.ToList().RandomElement());

        public void DisposeOfCustomer(SushiCustomer customer)
        {
            Destroy(customer.gameObject);
        }

        public (Vector3 spawnPoint, Vector3 finalDestination) GetRandomMovementSetup()
        {
            return (SpawnPoints.RandomElement().position, FinalDestinations.RandomElement().position);
        }
    }
}
