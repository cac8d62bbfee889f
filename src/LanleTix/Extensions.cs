/*
 * Type and null checks that see through the engine's destroyed objects.
 */
namespace LanleTix
{
    public static class Extensions
    {
        public static bool IsNot<T>(object o) => !(o is T);

        /// <summary>
        /// True for null and for a destroyed engine object, which a plain == on an interface
        /// reference would miss.
        /// </summary>
        public static bool IsNull(object o) => o == null || (o is UnityEngine.Object unityObject && unityObject == null);
    }
}
