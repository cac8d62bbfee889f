/*
 * A customer of the sushi bar. Init places it, finds its clickable and hands it its behaviour,
 * which it updates every frame before reading the animation state to show. MoveTo walks it in a
 * straight line at MovementSpeed until it is within the tolerance of the destination, then calls
 * back; a walk given no callback ends the customer's course, and arriving reports the final
 * destination reached. Deinit ends the behaviour and any walk.
 */
using System;
using UnityEngine;

namespace Sushi
{
    public class SushiCustomer : MonoBehaviour
    {
        public enum AnimationState
        {
            Invalid,
            Moving,
            Idle,
            SittingIdle,
            StandingUp,
            Reacting
        }

        public string PrefabId { get; set; }

        public float MovementSpeed { get; private set; }

        public SushiCustomerClickable SushiCustomerClickable { get; private set; }

        private ICustomerBehaviour behaviour;
        private Action<SushiCustomer> onFinalDestinationReached;
        private AnimationState animationState;

        private bool walking;
        private Vector3 destination;
        private float tolerance;
        private Action onReached;

        public void Init(Vector3 position, Quaternion rotation, Transform parent, float movementSpeed,
            ICustomerBehaviour behaviour, Action<SushiCustomer> onFinalDestinationReached)
        {
            transform.SetParent(parent);
            transform.position = position;
            transform.rotation = rotation;
            MovementSpeed = movementSpeed;
            SushiCustomerClickable = GetComponentInChildren<SushiCustomerClickable>();
            this.behaviour = behaviour;
            this.onFinalDestinationReached = onFinalDestinationReached;
            behaviour.Init(this);
        }

        public void Deinit()
        {
            behaviour.Deinit();
            behaviour = null;
            walking = false;
            onReached = null;
            onFinalDestinationReached = null;
        }

        public void MoveTo(Vector3 destination, Action onReached, float tolerance)
        {
            this.destination = destination;
            this.onReached = onReached;
            this.tolerance = tolerance;
            walking = true;
        }

        /// <summary>
        /// Turns about the vertical axis only.
        /// </summary>
        public void RotateTowards(Transform target)
        {
            var direction = target.position - transform.position;
            direction.y = 0f;
            transform.rotation = Quaternion.LookRotation(direction);
        }

        public bool IsInSittingAnimation() => animationState == AnimationState.SittingIdle;

        /// <summary>
        /// The behaviour or an arrival may dispose of the customer, which clears the behaviour.
        /// </summary>
        private void Update()
        {
            if (behaviour == null)
            {
                return;
            }

            behaviour.UpdateBehaviour();
            if (walking)
            {
                Walk();
            }
            animationState = behaviour?.GetAnimationState() ?? AnimationState.Invalid;
        }

        private void Walk()
        {
            transform.position = Vector3.MoveTowards(transform.position, destination, MovementSpeed * Time.deltaTime);
            if (Vector3.Distance(transform.position, destination) > tolerance)
            {
                return;
            }

            // Cleared before the call, which may start the next walk.
            walking = false;
            var reached = onReached;
            onReached = null;
            if (reached != null)
            {
                reached();
            }
            else
            {
                onFinalDestinationReached?.Invoke(this);
            }
        }
    }
}
