/*
 * Checks that a service is, or is not yet, initialized; a failed check logs an error.
 */
using UnityEngine;

namespace WIUtils
{
    public static class InitializableExtensions
    {
        public static void AssertInitialized(this Initialization.IInitializable initializable)
        {
            if (!initializable.Initialized)
                Debug.LogError(initializable.GetType().Name + " is not initialized");
        }

        public static void AssertNotInitialized(this Initialization.IInitializable initializable)
        {
            if (initializable.Initialized)
                Debug.LogError(initializable.GetType().Name + " is already initialized");
        }
    }
}
