// Stand-in for Unity's UI (UnityEngine.UI) and events (UnityEngine.Events): texts, images, buttons, scroll views and UnityEvent; no drawing or layout.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal readonly List<UnityAction> listeners = new List<UnityAction>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }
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

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Scrollbar : MonoBehaviour
    {
    }

    /// <summary>
    /// Holds fields only: nothing here scrolls the content or applies velocity and inertia, unlike
    /// Unity's ScrollRect.
    /// </summary>
    public class ScrollRect : MonoBehaviour
    {
        public bool horizontal = true;
        public bool inertia = true;
        public Scrollbar horizontalScrollbar;
        public float horizontalNormalizedPosition;
        public Vector2 velocity;

        public void StopMovement()
        {
            velocity = Vector2.zero;
        }
    }

    public static class LayoutRebuilder
    {
        // No layout engine: nothing to rebuild.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
