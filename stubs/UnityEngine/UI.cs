// Stand-in for the Unity engine: UI components (texts, images, buttons, canvases) holding their values; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        /// <summary>The position relative to the anchor, kept as localPosition's x and y.</summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>sizeDelta centred on the pivot; only its width is kept.</summary>
        public Rect rect => new Rect { width = sizeDelta.x };
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();
    }

    public class Text : Graphic
    {
        public string text = "";
        public TextAnchor alignment;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>The button's target graphic: its own Image.</summary>
        public Image image => GetComponent<Image>();
    }

    public class GraphicRaycaster : MonoBehaviour { }
}
