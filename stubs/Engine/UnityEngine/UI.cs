// Stand-in for the game engine's UI (Unity UI, events, event system): state and events only, no layout or drawing.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> _Listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            _Listeners.Clear();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            _Listeners.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction listener in _Listeners.ToArray())
            {
                listener();
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            _Listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in _Listeners.ToArray())
            {
                listener(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public bool dragging { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    /// <summary>No layout, so no UI object is under any point.</summary>
    public class EventSystem : MonoBehaviour
    {
        private static EventSystem _Current;

        /// <summary>The last enabled event system.</summary>
        public static EventSystem current
        {
            get { return _Current; }
            set { _Current = value; }
        }

        public void RaycastAll(PointerEventData eventDataCurrentPosition, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }

        private void OnEnable()
        {
            _Current = this;
        }

        private void OnDisable()
        {
            if (ReferenceEquals(_Current, this))
            {
                _Current = null;
            }
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        internal Color _Color = Color.white;

        public virtual Color color
        {
            get { return _Color; }
            set { _Color = value; }
        }
    }

    public class Image : Graphic
    {
        internal Sprite _Sprite;
        internal Sprite _OverrideSprite;

        public Sprite sprite
        {
            get { return _Sprite; }
            set { _Sprite = value; }
        }

        /// <summary>Shown instead of sprite while set; reads back the sprite shown.</summary>
        public Sprite overrideSprite
        {
            get { return _OverrideSprite != null ? _OverrideSprite : _Sprite; }
            set { _OverrideSprite = value; }
        }
    }

    public class Text : Graphic
    {
        internal string _Text = "";

        public virtual string text
        {
            get { return _Text; }
            set { _Text = value ?? ""; }
        }
    }

    public class Selectable : MonoBehaviour
    {
        internal Image _Image;
        internal bool _Interactable = true;

        /// <summary>The target graphic; the Image on the same object unless set.</summary>
        public Image image
        {
            get { return _Image != null ? _Image : (_Image = GetComponent<Image>()); }
            set { _Image = value; }
        }

        public bool interactable
        {
            get { return _Interactable; }
            set { _Interactable = value; }
        }

        /// <summary>
        /// Empty here, whereas Unity's Selectable clears its pressed state and updates its
        /// transition.
        /// </summary>
        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }
    }

    public class Button : Selectable
    {
        internal ButtonClickedEvent _OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return _OnClick; }
            set { _OnClick = value; }
        }

        /// <summary>Invokes onClick when the button is active, enabled and interactable.</summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // eventData is ignored, so a click with any pointer button counts, whereas Unity's
            // Button acts only on a left-button click.
            if (isActiveAndEnabled && interactable)
            {
                _OnClick.Invoke();
            }
        }

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }

    public class InputField : Selectable
    {
        internal string _Text = "";
        internal OnChangeEvent _OnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged
        {
            get { return _OnValueChanged; }
            set { _OnValueChanged = value; }
        }

        /// <summary>A new value raises onValueChanged with it.</summary>
        public string text
        {
            get { return _Text; }
            set
            {
                value = value ?? "";
                if (_Text != value)
                {
                    _Text = value;
                    _OnValueChanged.Invoke(value);
                }
            }
        }

        /// <summary>No caret is shown, so there is nothing to move.</summary>
        public void MoveTextEnd(bool shift)
        {
        }

        public class OnChangeEvent : UnityEvent<string>
        {
        }
    }
}
