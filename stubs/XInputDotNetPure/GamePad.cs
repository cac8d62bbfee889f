// Stand-in for XInputDotNet (XInputDotNetPure): the gamepad's rumble motors.
using System;
using UnityEngine;

namespace XInputDotNetPure
{
    public enum PlayerIndex { One, Two, Three, Four }

    public static class GamePad
    {
        static readonly float[] left = new float[4], right = new float[4];

        static GamePad()
        {
            EngineHost.ResetHooks += () => { Array.Clear(left); Array.Clear(right); };
        }

        /// <summary>Sets the motor speeds, each clamped to 0..1.</summary>
        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            int i = (int)playerIndex;
            if (i < 0 || i > 3) return;
            left[i] = Math.Clamp(leftMotor, 0f, 1f);
            right[i] = Math.Clamp(rightMotor, 0f, 1f);
        }

        /// <summary>Host side: the motor speeds last set for that player.</summary>
        public static (float leftMotor, float rightMotor) GetVibration(PlayerIndex playerIndex)
        {
            int i = (int)playerIndex;
            return i < 0 || i > 3 ? (0f, 0f) : (left[i], right[i]);
        }
    }
}
