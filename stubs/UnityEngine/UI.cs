// A plain stand-in for the Unity engine (not Unity): UnityEngine.UI, nothing drawn.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public Graphic graphic;
        public ToggleGroup group;
        [SerializeField] bool on;
        public bool isOn
        {
            get { return on; }
            set
            {
                // Other toggles in the same group stay on here, unlike Unity, where a ToggleGroup
                // switches them off when this one turns on.
                if (on == value) return;
                on = value;
                if (graphic != null) graphic.enabled = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    // toggles of one group: whether the user may switch the one that is on off
    public class ToggleGroup : Component
    {
        public bool allowSwitchOff;
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0, maxValue = 1;
        [SerializeField] float current;
        public float value
        {
            get { return current; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == current) return;
                current = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        public OnValidateInput onValidateInput;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public Text textComponent;
        [SerializeField] string current = "";
        public string text
        {
            get { return current; }
                        set
            {
                value = value ?? "";
                if (current == value) return;
                current = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
        /// <summary>
        /// Nothing happens here, unlike Unity, which gives the field focus.
        /// </summary>
        public void ActivateInputField() { }
        // a typed character, through onValidateInput
        public void Append(char input)
        {
            if (onValidateInput != null) input = onValidateInput(current, current.Length, input);
            if (input != '\0') text = current + input;
        }
    }
}
