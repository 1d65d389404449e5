// Stand-in for the Unity engine: the UI controls and events that the scripts use.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        UnityAction calls;

        public void AddListener(UnityAction call) { calls += call; }
        public void Invoke() { calls?.Invoke(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) { calls += call; }
        public void Invoke(T0 arg0) { calls?.Invoke(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
    }

    public class Slider : Component
    {
        public float maxValue = 1f;
        float current;

        // Kept between 0 and maxValue, as the slider's handle is
        public float value
        {
            get { return current; }
            set { current = Mathf.Clamp(value, 0f, maxValue); }
        }
    }

    /// <summary>
    /// Its caption is the chosen option; setting value to another option fires onValueChanged.
    /// </summary>
    public class Dropdown : Component
    {
        public List<string> options = new List<string>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        int chosen;

        public int value
        {
            get { return chosen; }
            set
            {
                int option = Mathf.Clamp(value, 0, options.Count - 1);
                if (option == chosen) return;
                chosen = option;
                onValueChanged.Invoke(chosen);
            }
        }

        public void ClearOptions() { options.Clear(); }
        public void AddOptions(List<string> newOptions) { options.AddRange(newOptions); }
        // The host shows the chosen option itself, so there is no caption to redraw
        public void RefreshShownValue() { }
    }

    public class Toggle : Component
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool on = true;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (value == on) return;
                on = value;
                onValueChanged.Invoke(on);
            }
        }
    }
}
