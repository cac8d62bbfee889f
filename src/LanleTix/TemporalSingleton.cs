/*
 * A singleton that belongs to one scene and goes with it; Me reads as null once it is destroyed.
 */
namespace LanleTix
{
    public class TemporalSingleton<T> : Singleton<T> where T : UnityEngine.MonoBehaviour
    {
    }
}
