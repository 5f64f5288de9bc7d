// Stand-in for Unity's UI and EventSystems: the widgets hold their values, Button.onClick calls its
// listeners; the host delivers pointer events by calling the handler interfaces.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour { public string text = ""; public Font font; }
    public class Image : MonoBehaviour { public Sprite sprite; public float fillAmount = 1; }
    public class InputField : MonoBehaviour { public string text = ""; }
    public class Dropdown : MonoBehaviour { public int value; }
    public class Scrollbar : MonoBehaviour { public float value; }

    public class Button : MonoBehaviour
    {
        /// <summary>
        /// This stub has only AddListener and Invoke, while Unity's ButtonClickedEvent is a
        /// UnityEvent that also has RemoveListener and RemoveAllListeners.
        /// </summary>
        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) { listeners.Add(call); }
            public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position;
        /// <summary>The object under the pointer.</summary>
        public GameObject pointerEnter;
    }

    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}
