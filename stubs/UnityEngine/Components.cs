// Stand-in for the Unity engine (UnityEngine): only the members the XiuZhen scripts call.
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>Something attached to a GameObject; the GameObject sets itself when the
    /// component is added (components are made with no arguments).</summary>
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.EventSystems;

    public class Text : UIBehaviour
    {
        private string content = "";

        /// <summary>Null is kept as "", as in Unity.</summary>
        public string text
        {
            get { return content; }
            set { content = value ?? ""; }
        }

        public bool resizeTextForBestFit { get; set; }
    }

    /// <summary>onClick.Invoke() is a click.</summary>
    public class Button : UIBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    /// <summary>Setting isOn to a different value fires onValueChanged with the new value.</summary>
    public class Toggle : UIBehaviour
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool on;

        public bool isOn
        {
            get { return on; }
            // Unlike Unity, the group is ignored here: turning this toggle on leaves the other
            // toggles of its group on.
            set
            {
                if (on != value)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public ToggleEvent onValueChanged { get; } = new ToggleEvent();

        public ToggleGroup group { get; set; }
    }

    public class ToggleGroup : UIBehaviour
    {
    }

    /// <summary>text is what the user typed; setting it fires no event.</summary>
    public class InputField : UIBehaviour
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string content = "";

        /// <summary>Null is kept as "", as in Unity.</summary>
        public string text
        {
            get { return content; }
            set { content = value ?? ""; }
        }

        public int characterLimit { get; set; }

        public SubmitEvent onEndEdit { get; } = new SubmitEvent();
    }

    public class Image : UIBehaviour
    {
        /// <summary>
        /// Unlike Unity, which clamps it to 0..1, this stub keeps any value it is given.
        /// </summary>
        public float fillAmount { get; set; } = 1;
    }

    public class ScrollRect : UIBehaviour
    {
        public float verticalNormalizedPosition { get; set; }
    }
}
