// Stand-in for the Unity engine (UnityEngine.UI and UnityEngine.Events), which can't be had here: events and the UI components the scripts use. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>Listeners are plain System.Action delegates (Unity's UnityAction has the same shape).</summary>
    public class UnityEvent
    {
        private List<Action> listeners = new List<Action>();

        public void AddListener(Action call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (Action call in listeners.ToArray())
            {
                call();
            }
        }
    }

    public class UnityEvent<T0>
    {
        private List<Action<T0>> listeners = new List<Action<T0>>();

        public void AddListener(Action<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (Action<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic
    {
        public string text { get; set; } = string.Empty;
        /// <summary>
        /// Fixed at 14 and read-only, unlike Unity, where fontSize can be set.
        /// </summary>
        public int fontSize { get; } = 14;

        /// <summary>A rough width: half the font size per character.</summary>
        public float preferredWidth => (text == null ? 0 : text.Length) * fontSize * 0.5f;
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    /// <summary>The value stays within minValue..maxValue (whole when wholeNumbers); a change fires onValueChanged.</summary>
    public class Slider : Behaviour
    {
        public class SliderEvent : UnityEvent<float> { }

        private float min;
        private float max = 1f;
        private bool whole;
        private float current;

        public SliderEvent onValueChanged { get; } = new SliderEvent();

        public float minValue
        {
            get { return min; }
            set
            {
                min = value;
                Set(current);
            }
        }

        public float maxValue
        {
            get { return max; }
            set
            {
                max = value;
                Set(current);
            }
        }

        public bool wholeNumbers
        {
            set
            {
                whole = value;
                Set(current);
            }
        }

        public float value
        {
            get => current;
            set => Set(value);
        }

        private void Set(float input)
        {
            float v = Mathf.Clamp(input, min, max);
            if (whole)
            {
                v = (float)Math.Round(v);
            }
            if (v == current)
            {
                return;
            }
            current = v;
            onValueChanged.Invoke(v);
        }
    }

    public class InputField : Behaviour
    {
        public class SubmitEvent : UnityEvent<string> { }

        private string current = string.Empty;

        public Graphic placeholder { get; set; }
        public Text textComponent { get; set; }
        public SubmitEvent onEndEdit { get; } = new SubmitEvent();

        /// <summary>Setting the text also shows it on textComponent.</summary>
        public string text
        {
            get { return current; }
            set
            {
                current = value ?? string.Empty;
                if (textComponent != null)
                {
                    textComponent.text = current;
                }
            }
        }
    }

    public class HorizontalLayoutGroup : Behaviour { }
}
