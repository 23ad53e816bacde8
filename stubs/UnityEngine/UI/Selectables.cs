// Unity stand-in: UnityEngine.UI controls (Selectable, Button, Toggle, ToggleGroup, Slider, Scrollbar, InputField).
using System.Collections.Generic;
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
        ToggleGroup _group;

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        // Set by the scene data alone.
        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                _group?.toggles.Remove(this);
                _group = value;
                _group?.toggles.Add(this);
            }
        }

        // Fires onValueChanged only when the value changes. Turning a grouped toggle on first turns
        // the others of its group off, each firing its change, then fires its own.
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                    return;
                _isOn = value;
                if (value && _group != null)
                {
                    foreach (Toggle other in _group.toggles.ToArray())
                    {
                        if (other != this)
                            other.isOn = false;
                    }
                }
                onValueChanged.Invoke(_isOn);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        internal List<Toggle> toggles = new List<Toggle>();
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
