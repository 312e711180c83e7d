// Stand-in for the Unity engine's UI pieces (Graphic, Text, Image, EventSystem, UnityAction).
// Nothing is drawn: a text is its string, an image its sprite, and no pointer is ever over UI.
using UnityEngine;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; private set; }

        public int pixelDragThreshold = 10;

        private void Awake()
        {
            current = this;
        }

        public bool IsPointerOverGameObject(int pointerId)
        {
            return false;
        }
    }
}
