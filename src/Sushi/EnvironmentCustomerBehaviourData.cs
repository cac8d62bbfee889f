/*
 * The saved state of one environment customer: how far it is along its points-of-interests chain
 * (named by the chain's type) and where it leaves to.
 */
using System;
using UnityEngine;

namespace Sushi
{
    [Serializable]
    public class EnvironmentCustomerBehaviourData
    {
        public enum State
        {
            JustSpawned,
            WalkingChain,
            Leaving
        }

        public State state;
        public Vector3 finalDestination;
        public SushiCustomersProvider.PointsOfInterestsType pointOfInterests;
        public int chainProgressIndex;
    }
}
