/*
 * Gamepad rumble through the pad's two motors: continuous on both or each motor, or as an impulse
 * that stops after its time. forceH drives the high-frequency (right) motor and forceL the
 * low-frequency (left) one.
 */
using System.Collections;
using UnityEngine;
using XInputDotNetPure;

namespace CS.Common
{
    public class ForceFeedback
    {
        private Coroutine impulseRoutine;

        public void Vibration(float force)
        {
            Vibration(force, force);
        }

        public void Vibration(float forceH, float forceL)
        {
            GamePad.SetVibration(PlayerIndex.One, forceL, forceH);
        }

        public void Impulse(float force, float time)
        {
            Impulse(force, force, time);
        }

        public void Impulse(float forceH, float forceL, float time)
        {
            Game.Coroutines.StopAndClearCoroutine(ref impulseRoutine);
            Vibration(forceH, forceL);
            impulseRoutine = Game.Coroutines.StartCoroutine(StopAfter(time));
        }

        private IEnumerator StopAfter(float time)
        {
            yield return new WaitForSecondsRealtime(time);
            Vibration(0f, 0f);
            impulseRoutine = null;
        }
    }
}
