/*
 * Marks a field the inspector shows but does not let edit.
 */
namespace WIUtils
{
    public class ReadOnlyAttribute : UnityEngine.PropertyAttribute
    {
    }
}
