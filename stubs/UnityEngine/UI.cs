// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems: the UI components
// keep their values; events keep persistent calls (wired as a scene wires them, copied to the
// copies by Instantiate) and runtime listeners.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>
    /// Imitates Unity's event and UI types. Events run their persistent calls before their runtime
    /// listeners, matching each call's method on its target by public method name and argument
    /// count, and Copy rebuilds those calls for an instantiated object through the map it is given.
    /// The UI components mostly just hold their values.
    /// </summary>
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        private List<(Object target, string method, object[] arguments)> persistentCalls = new List<(Object, string, object[])>();

        /// <summary>A call as a scene wires it: a method of a target, with fixed arguments or,
        /// without them, the event's own.</summary>
        public void AddPersistentListener(Object target, string method, params object[] arguments)
        {
            persistentCalls.Add((target, method, arguments));
        }

        protected void InvokePersistent(object[] dynamicArguments)
        {
            foreach (var call in persistentCalls.ToList())
            {
                if (call.target == null)
                {
                    continue;
                }
                MethodInfo method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .First(m => m.Name == call.method && m.GetParameters().Length == (call.arguments.Length > 0 ? call.arguments.Length : m.GetParameters().Length));
                method.Invoke(call.target, call.arguments.Length > 0 ? call.arguments : dynamicArguments.Take(method.GetParameters().Length).ToArray());
            }
        }

        internal UnityEventBase Copy(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            copy.persistentCalls = persistentCalls.Select(c => ((Object)Engine.CopyValue(c.target, map), c.method, c.arguments)).ToList();
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            InvokePersistent(new object[0]);
            listeners.ToList().ForEach(l => l());
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            listeners.ToList().ForEach(l => l(arg0));
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    /// <summary>Setting the text gives its RectTransform a height, lines x line height, standing in
    /// for Unity's layout.</summary>
    public class Text : Graphic
    {
        public const float LineHeight = 40f;
        [SerializeField] private string m_Text = string.Empty;
        public int fontSize = 14;
        public FontStyle fontStyle;
        public bool supportRichText = true;

        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? string.Empty;
                if (transform is RectTransform rect)
                {
                    int lines = m_Text.Length == 0 ? 0 : m_Text.Split('\n').Length;
                    rect.sizeDelta = new Vector2(rect.sizeDelta.x, lines * LineHeight);
                }
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } }
    }

    public class Slider : Behaviour
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } }

        /// <summary>A change calls onValueChanged.</summary>
        public float value
        {
            get { return m_Value; }
            // Any value is stored as given, unlike Unity's Slider, which clamps it to minValue and
            // maxValue (0 to 1 by default) before comparing and notifying.
            set
            {
                if (m_Value != value)
                {
                    m_Value = value;
                    m_OnValueChanged.Invoke(value);
                }
            }
        }
    }

    public class InputField : Behaviour
    {
        public string text = string.Empty;
    }
}
