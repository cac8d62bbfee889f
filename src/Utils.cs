/*
 * Small checks shared by the game code.
 */
using UnityEngine;

public static class Utils
{
    public static void Assert(bool condition)
    {
        if (!condition)
            Debug.LogError("Assertion failed");
    }
}
