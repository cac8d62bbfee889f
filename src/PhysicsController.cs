/*
 * A movable's physical state: the container currently holding it, and its collision prediction.
 */
[System.Serializable]
public class PhysicsController
{
    [System.NonSerialized]
    public Container ContainsTriggerContainer;

    public CollisionPredictionController CPController = new CollisionPredictionController();
}
