// A plain stand-in for the engine: its events and UI controls, state only. Nothing is drawn; the
// host clicks a control by calling Click.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        private readonly List<TAction> _calls = new List<TAction>();

        public void AddListener(TAction call)
        {
            _calls.Add(call);
        }

        public void RemoveListener(TAction call)
        {
            _calls.Remove(call);
        }

        /// <summary>
        /// A copy, so a listener may add or remove listeners while the event runs.
        /// </summary>
        protected TAction[] calls => _calls.ToArray();
    }

    public class UnityEvent : UnityEventBase<UnityAction>
    {
        public void Invoke()
        {
            foreach (UnityAction call in calls)
            {
                call();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>>
    {
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls)
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public SpriteState spriteState { get; set; }

        /// <summary>
        /// A click does nothing while the control is not interactable or not active.
        /// </summary>
        protected bool clickable => interactable && isActiveAndEnabled;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; } = new UnityEvent();

        public void Click()
        {
            if (clickable)
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable
    {
        private bool _isOn = true;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        /// <summary>
        /// Raises onValueChanged when the value changes.
        /// </summary>
        public bool isOn
        {
            get => _isOn;
            set
            {
                if (_isOn != value)
                {
                    _isOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void Click()
        {
            if (clickable)
            {
                isOn = !isOn;
            }
        }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Text : MonoBehaviour
    {
        public string text { get; set; }
    }

    public struct SpriteState
    {
    }
}
