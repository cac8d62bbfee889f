/*
 * Carries out the player's actions on movables. Throw takes the movable out of the hand and
 * pushes it along the given direction, by default the camera's forward, with the base throw force
 * times the multiplier, by default the kitchen input's current throw charge.
 */
using UnityEngine;

public class ActionsManager : LanleTix.Singleton<ActionsManager>
{
    public float throwForce = 5f;

    public void Throw(IMovable movable)
    {
        Throw(movable, Camera.main.transform.forward, false, Game.KitchenServices.KitchenInput.ThrowForce);
    }

    /// <summary>
    /// unscaledTime marks a throw made on the unscaled-time path, where the caller has already
    /// taken the movable out of the hand.
    /// </summary>
    public void Throw(IMovable movable, Vector3 direction, bool unscaledTime, float forceMultiplier)
    {
        if (Player.Me != null && Player.Me.ActiveMovable == movable)
            Player.Me.MainSpawnPoint.UnregisterMovable();

        var body = movable.gameObject.GetComponent<Rigidbody>();
        if (body == null)
            return;
        body.isKinematic = false;
        body.AddForce(direction.normalized * (throwForce * forceMultiplier), ForceMode.Impulse);
    }
}
