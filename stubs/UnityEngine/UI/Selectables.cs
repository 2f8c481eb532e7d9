// Stand-in for Unity's UI controls (UnityEngine.UI): Button, Toggle, ToggleGroup, Slider and InputField behave as
// the engine's do when clicked or typed into; the console's click and type reach them by object name or label.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        bool _interactable = true;

        public bool interactable { get { return _interactable; } set { _interactable = value; } }
        public Graphic targetGraphic { get; set; }
        public Image image { get { return targetGraphic as Image ?? GetComponent<Image>(); } set { targetGraphic = value; } }

        public virtual bool IsInteractable()
        {
            if (!_interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                    if (group.enabled && !group.interactable) return false;
            return true;
        }

        // The label a player reads on the control: the text of its first Text child.
        internal string Label
        {
            get
            {
                Text label = GetComponentInChildren<Text>();
                return label != null ? label.text : "";
            }
        }
    }

    public class Button : Selectable, IConsoleControl
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return _onClick; } set { _onClick = value; } }

        string IConsoleControl.ConsoleKind { get { return "Button"; } }
        string IConsoleControl.ConsoleText { get { return Label + (IsInteractable() ? "" : " (disabled)"); } }

        bool IConsoleControl.ConsoleClick()
        {
            if (!IsActive() || !IsInteractable()) return false;
            onClick.Invoke();
            return true;
        }

        bool IConsoleControl.ConsoleType(string value) { return false; }
    }

    public class Toggle : Selectable, IConsoleControl
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        bool _isOn;
        ToggleGroup _group;

        public Toggle() { onValueChanged = new ToggleEvent(); }

        public ToggleEvent onValueChanged { get; set; }

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                if (_group != null) _group.UnregisterToggle(this);
                _group = value;
                if (_group != null)
                {
                    _group.RegisterToggle(this);
                    if (_isOn) _group.NotifyToggleOn(this);
                }
            }
        }

        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_group != null && !value && !_group.allowSwitchOff && _isOn && _group.ActiveToggles().All(t => t == this)) value = true;
                if (_isOn == value) return;
                _isOn = value;
                if (_isOn && _group != null) _group.NotifyToggleOn(this);
                onValueChanged.Invoke(_isOn);
            }
        }

        // Turns a toggle off without telling anyone, as the group does to the toggle that was on.
        internal void SetOffSilently() { _isOn = false; }

        string IConsoleControl.ConsoleKind { get { return "Toggle"; } }
        string IConsoleControl.ConsoleText { get { return (_isOn ? "[x] " : "[ ] ") + Label; } }

        bool IConsoleControl.ConsoleClick()
        {
            if (!IsActive() || !IsInteractable()) return false;
            isOn = !isOn;
            return true;
        }

        bool IConsoleControl.ConsoleType(string value) { return false; }
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> _toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        internal void RegisterToggle(Toggle toggle) { if (!_toggles.Contains(toggle)) _toggles.Add(toggle); }

        internal void UnregisterToggle(Toggle toggle) { _toggles.Remove(toggle); }

        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle other in _toggles.ToArray())
                if (other != toggle && other.isOn)
                {
                    other.SetOffSilently();
                    other.onValueChanged.Invoke(false);
                }
        }

        public bool AnyTogglesOn() { return _toggles.Any(t => t.isOn); }

        public IEnumerable<Toggle> ActiveToggles() { return _toggles.Where(t => t.isOn).ToArray(); }

        public void SetAllTogglesOff()
        {
            foreach (Toggle toggle in _toggles.ToArray())
                if (toggle.isOn)
                {
                    toggle.SetOffSilently();
                    toggle.onValueChanged.Invoke(false);
                }
        }
    }

    public class Slider : Selectable, IConsoleControl
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        float _value;

        public Slider()
        {
            maxValue = 1f;
            onValueChanged = new SliderEvent();
        }

        public SliderEvent onValueChanged { get; set; }
        public float minValue { get; set; }
        public float maxValue { get; set; }
        public bool wholeNumbers { get; set; }
        public float normalizedValue { get { return Mathf.InverseLerp(minValue, maxValue, value); } set { this.value = Mathf.Lerp(minValue, maxValue, value); } }

        public float value
        {
            get { return _value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == _value) return;
                _value = v;
                onValueChanged.Invoke(v);
            }
        }

        string IConsoleControl.ConsoleKind { get { return "Slider"; } }
        string IConsoleControl.ConsoleText { get { return _value.ToString("0.##", CultureInfo.InvariantCulture); } }
        bool IConsoleControl.ConsoleClick() { return false; }

        // Typing a number into a slider moves it there.
        bool IConsoleControl.ConsoleType(string text)
        {
            float v;
            if (!IsInteractable() || !float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out v)) return false;
            value = v;
            return true;
        }
    }

    public class InputField : Selectable, IConsoleControl
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        string _text = "";

        public InputField()
        {
            onEndEdit = new SubmitEvent();
            onValueChanged = new OnChangeEvent();
        }

        public SubmitEvent onEndEdit { get; set; }
        public OnChangeEvent onValueChanged { get; set; }
        public int characterLimit { get; set; }
        public Text textComponent { get; set; }

        public string text
        {
            get { return _text; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == _text) return;
                _text = v;
                if (textComponent != null) textComponent.text = v;
                onValueChanged.Invoke(v);
            }
        }

        public void Rebuild(CanvasUpdate update) { }

        string IConsoleControl.ConsoleKind { get { return "InputField"; } }
        string IConsoleControl.ConsoleText { get { return _text; } }
        bool IConsoleControl.ConsoleClick() { return false; }

        bool IConsoleControl.ConsoleType(string value)
        {
            if (!IsActive() || !IsInteractable()) return false;
            text = value;
            onEndEdit.Invoke(_text);
            return true;
        }
    }
}
