// Part of the stand-in for the Unity engine: the Unity UI package (UnityEngine.UI, UnityEngine.EventSystems) and
// Post Processing Stack v1 (UnityEngine.PostProcessing), as plain components that hold their state.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        float fill = 1;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        // Unity: the enabled EventSystem; cleared when it is disabled or destroyed.
        public static EventSystem current { get; set; }
        void OnEnable() => current = this;
        void OnDisable() { if (current == this) current = null; }
        // Whether the pointer is over a UI object: the host's EngineHost.SetPointerOverGameObject state.
        public bool IsPointerOverGameObject() => EngineHost.pointerOverGameObject;
        public bool IsPointerOverGameObject(int pointerId) => EngineHost.pointerOverGameObject;
    }
}

namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : ScriptableObject { }

    public sealed class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}
