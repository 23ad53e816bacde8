// Unity stand-in: UnityEngine.UI controls (Selectable, Button, Toggle, Slider, Scrollbar, InputField).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, ISelectHandler
    {
        [SerializeField] Image m_TargetGraphic;

        public Image image
        {
            get { return m_TargetGraphic; }
        }

        public bool interactable { get; set; } = true;

        public virtual void OnSelect(BaseEventData eventData)
        {
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        bool _isOn;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        // Fires onValueChanged only when the value changes.
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                    return;
                _isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        float _value;

        public float value
        {
            get { return _value; }
            set { _value = Mathf.Clamp01(value); }
        }
    }

    public class Scrollbar : Selectable
    {
        float _value;

        public float value
        {
            get { return _value; }
            set { _value = Mathf.Clamp01(value); }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        string _text = "";

        public OnChangeEvent onValueChanged { get; } = new OnChangeEvent();

        // Fires onValueChanged only when the text changes; null is taken as empty.
        public string text
        {
            get { return _text; }
            set
            {
                value = value ?? "";
                if (_text == value)
                    return;
                _text = value;
                onValueChanged.Invoke(value);
            }
        }

        // No caret is simulated.
        public void MoveTextEnd(bool shift)
        {
        }
    }
}
