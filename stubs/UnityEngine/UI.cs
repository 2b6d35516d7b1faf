// Part of the Unity engine stand-in: UnityEngine.UI components.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : MonoBehaviour { }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (enabled) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        bool on;

        /// <summary>
        /// Here onValueChanged is a parameterless UnityEvent. In Unity it is a
        /// UnityEvent&lt;bool&gt; that passes the new value to its listeners.
        /// </summary>
        public UnityEvent onValueChanged { get; set; } = new UnityEvent();

        /// <summary>Setting a new value invokes onValueChanged.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke();
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (enabled) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public float value { get; set; }
    }

    public class Scrollbar : Selectable
    {
        public float value { get; set; }
    }

    public class InputField : Selectable
    {
        public string text { get; set; } = "";
    }

    public class Dropdown : Selectable
    {
        public int value { get; set; }
    }
}
