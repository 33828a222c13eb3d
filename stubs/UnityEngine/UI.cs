// Stand-in for the Unity engine (not Unity's code): the UI components, pointer events and scene loading
// that the scripts use. Nothing is drawn; the host reads these components to show the screen as text.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class Image : Behaviour
    {
        public Sprite sprite { get; set; }
    }

    public class Button : Behaviour
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
        public bool interactable { get; set; } = true;
    }

    public class Slider : Behaviour
    {
        float current;
        public float value { get { return current; } set { current = Mathf.Clamp01(value); } }
    }

    public class HorizontalLayoutGroup : Behaviour { }
    public class LayoutElement : Behaviour { }
}

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 pressPosition { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// At the end of the frame the scene's objects go and the scene that the host registered
        /// under that index is built.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { Host.nextScene = sceneBuildIndex; }
    }
}
