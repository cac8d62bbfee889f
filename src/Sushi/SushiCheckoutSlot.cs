/*
 * A place at the counter where one special customer sits: the point it walks to, the point it
 * faces, and the spawn points where its dish is put.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Sushi
{
    public class SushiCheckoutSlot : MonoBehaviour
    {
        public List<SpawnPoint> SlotSpawnPoints = new List<SpawnPoint>();
        public Transform NavMeshAgentTarget;
        public Transform LookAtTarget;

        public bool IsOccupied { get; private set; }

        public void SetOccupied(SushiCustomer owner, bool occupied)
        {
            IsOccupied = occupied;
        }
    }
}
