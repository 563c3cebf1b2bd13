// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events), UnityEngine.Analytics and UnityEngine.SceneManagement:
// the widgets' state and events, which the host drives and prints.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }

        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToArray())
                listener();
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in listeners.ToArray())
                listener(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public int fontSize = 14;
        public TextAnchor alignment = TextAnchor.UpperLeft;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;

        /// <summary>
        /// This is null when no texture is set; Unity falls back to the material's texture or a
        /// white texture.
        /// </summary>
        public Texture mainTexture { get { return texture; } }
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        private string value = string.Empty;

        public Text textComponent;
        public int characterLimit;
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();

        /// <summary>Kept to characterLimit; a change shows in textComponent and fires onValueChanged.</summary>
        public string text
        {
            get { return value; }
            set
            {
                string next = value ?? string.Empty;
                if (characterLimit > 0 && next.Length > characterLimit)
                    next = next.Substring(0, characterLimit);
                if (next == this.value)
                    return;
                this.value = next;
                if (textComponent != null)
                    textComponent.text = next;
                onValueChanged.Invoke(next);
            }
        }
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        private float current;

        public float minValue;
        public float maxValue = 1;
        public Direction direction;

        public float value
        {
            get { return current; }
            // No event fires here. Unity's Slider invokes onValueChanged when the clamped value
            // changes.
            set { current = Math.Clamp(value, minValue, Math.Max(minValue, maxValue)); }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;
        }

        public List<OptionData> options = new List<OptionData>();
        /// <summary>
        /// This is a plain field, so setting it neither clamps to the options nor fires an event;
        /// Unity's Dropdown clamps the value to the option range and invokes onValueChanged.
        /// </summary>
        public int value;

        public void ClearOptions()
        {
            options.Clear();
            value = 0;
        }

        public void AddOptions(List<string> texts)
        {
            foreach (string text in texts)
                options.Add(new OptionData { text = text });
        }
    }

    public class Toggle : Selectable
    {
        public bool isOn;
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>The events recorded, in order; nothing is sent anywhere.</summary>
        public static readonly List<string> events = new List<string>();

        public static AnalyticsResult CustomEvent(string customEventName)
        {
            events.Add(customEventName);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Only the namespace is used: the stand-in has one scene.</summary>
    public static class SceneManager
    {
    }
}
