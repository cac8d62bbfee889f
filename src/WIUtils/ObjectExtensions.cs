/*
 * Extension forms of the type and null checks, and a component lookup that returns null when the
 * component is absent.
 */
using UnityEngine;

namespace WIUtils
{
    public static class ObjectExtensions
    {
        public static bool IsNot<T>(this object o) => LanleTix.Extensions.IsNot<T>(o);

        public static bool IsNull(this object o) => LanleTix.Extensions.IsNull(o);

        public static T TryGetComponent<T>(this GameObject gameObject) => gameObject.TryGetComponent(out T component) ? component : default;
    }
}
