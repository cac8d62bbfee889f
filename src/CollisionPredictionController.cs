/*
 * The colliders on the PredictCollision layer that foresee where a movable will land.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CollisionPredictionController
{
    public List<Collider> PredictionColliders = new List<Collider>();
}
