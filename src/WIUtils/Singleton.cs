/*
 * The same singleton as LanleTix.Singleton, under the name the WIUtils code uses.
 */
namespace WIUtils
{
    public class Singleton<T> : LanleTix.Singleton<T> where T : UnityEngine.MonoBehaviour
    {
    }
}
