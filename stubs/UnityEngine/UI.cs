// Stand-in for the Unity engine: UnityEngine.UI and UnityEngine.EventSystems. The widgets hold their values;
// nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class PointerEventData { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem s_current;

        public static EventSystem current
        {
            get
            {
                // Creates an EventSystem object on first read, so this never gives null; in Unity,
                // EventSystem.current is null when no event system is active.
                if (s_current == null) s_current = new GameObject("EventSystem").AddComponent<EventSystem>();
                return s_current;
            }
        }
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent<T0>
    {
        List<Action<T0>> m_listeners = new List<Action<T0>>();
        public void AddListener(Action<T0> a) { m_listeners.Add(a); }
        public void Invoke(T0 v) { foreach (Action<T0> a in m_listeners.ToArray()) a(v); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public Material material;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
        /// <summary>
        /// This does nothing here, and Image does not override it, so an Image keeps its size; in
        /// Unity, Image.SetNativeSize sizes the rect to its sprite.
        /// </summary>
        public virtual void SetNativeSize() { }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public Font font;
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);

        public override void SetNativeSize()
        {
            if (texture != null) rectTransform.sizeDelta = new Vector2(texture.width * uvRect.width, texture.height * uvRect.height);
        }
    }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public SpriteState spriteState;
        Image m_image;
        public Image image
        {
            get { if (m_image == null) m_image = GetComponent<Image>(); return m_image; }
            set { m_image = value; }
        }
    }

    public class Button : Selectable
    {
    }

    /// <summary>A click flips isOn and tells the listeners (the scene wires them).</summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEngine.Events.UnityEvent<bool> { }
        public bool isOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!interactable) return;
            isOn = !isOn;
            onValueChanged.Invoke(isOn);
        }
    }

    /// <summary>Its text component is the "Text" child, as Unity's input field is built.</summary>
    public class InputField : Selectable
    {
        string m_text = "";
        Text m_textComponent;
        public Text textComponent
        {
            get { if (m_textComponent == null) m_textComponent = transform.Find("Text").GetComponent<Text>(); return m_textComponent; }
            set { m_textComponent = value; }
        }
        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; textComponent.text = m_text; }
        }
    }

    /// <summary>As Unity's, a changed position is told to onValueChanged in LateUpdate.</summary>
    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEngine.Events.UnityEvent<Vector2> { }
        public RectTransform content;
        /// <summary>
        /// These are plain fields in this stub, so setting them moves no content; in Unity, setting
        /// a normalized position scrolls the content.
        /// </summary>
        public float horizontalNormalizedPosition;
        public float verticalNormalizedPosition;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        Vector2 m_prevPosition;

        public Vector2 normalizedPosition { get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); } }

        void LateUpdate()
        {
            if (normalizedPosition == m_prevPosition) return;
            m_prevPosition = normalizedPosition;
            onValueChanged.Invoke(m_prevPosition);
        }
    }

}
