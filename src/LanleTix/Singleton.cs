/*
 * A component of which one instance is live at a time; it registers itself as Me when it wakes.
 */
using UnityEngine;

namespace LanleTix
{
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T Me { get; private set; }

        protected virtual void Awake()
        {
            Me = this as T;
        }
    }
}
