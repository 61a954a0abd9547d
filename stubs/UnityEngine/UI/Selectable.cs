// Stand-in for Unity's UI Selectable, Button, Toggle, ToggleGroup, Slider and InputField (UnityEngine.UI): state and events.
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;

        public Image image
        {
            get => targetGraphic as Image;
            set => targetGraphic = value;
        }

        // As the editor does when the component is added: the target graphic is the object's own Graphic.
        protected void Awake()
        {
            if (targetGraphic == null)
            {
                targetGraphic = GetComponent<Graphic>();
            }
        }

        // A left click on an interactable, active selectable that no enclosing CanvasGroup makes non-interactable.
        protected bool AcceptsClick(PointerEventData eventData)
        {
            // Unity stops its walk up the CanvasGroups at a group that ignores parent groups; this
            // stub checks every ancestor.
            if (!interactable || !isActiveAndEnabled || eventData.button != PointerEventData.InputButton.Left)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (AcceptsClick(eventData))
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleGroup group;
        [SerializeField] bool m_IsOn;

        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set => Set(value, true);
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (AcceptsClick(eventData))
            {
                isOn = !isOn;
            }
        }

        // In an active group, turning one toggle on turns the others off; without allowSwitchOff one stays on.
        void Set(bool value, bool notify)
        {
            if (m_IsOn == value)
            {
                return;
            }
            bool grouped = group != null && group.isActiveAndEnabled && isActiveAndEnabled;
            // In this case Unity keeps the last toggle on and still invokes onValueChanged(true)
            // when notifying; this stub returns at once, so no event fires.
            if (!value && grouped && !group.allowSwitchOff && !group.Others(this).Any(t => t.m_IsOn))
            {
                return;
            }
            m_IsOn = value;
            if (value && grouped)
            {
                foreach (Toggle other in group.Others(this))
                {
                    other.Set(false, notify);
                }
            }
            if (notify)
            {
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        internal Toggle[] Others(Toggle toggle)
        {
            return FindObjectsOfType<Toggle>().Where(t => t.group == this && t != toggle && t.isActiveAndEnabled).ToArray();
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        public float minValue;
        public float maxValue = 1;
        public bool wholeNumbers;
        [SerializeField] float m_Value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers)
                {
                    v = Mathf.Round(v);
                }
                if (v != m_Value)
                {
                    m_Value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public Graphic placeholder;
        public Text textComponent;
        [SerializeField] string m_Text = "";

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public string text
        {
            get => m_Text;
            set
            {
                // Unlike Unity's InputField, the text is stored without a character limit or
                // content-type validation.
                value ??= "";
                if (value != m_Text)
                {
                    m_Text = value;
                    UpdateLabel();
                    onValueChanged.Invoke(value);
                }
            }
        }

        void OnEnable()
        {
            UpdateLabel();
        }

        // The text component shows the text; the placeholder only while the text is empty.
        void UpdateLabel()
        {
            if (textComponent != null)
            {
                textComponent.text = m_Text;
            }
            if (placeholder != null)
            {
                placeholder.enabled = m_Text.Length == 0;
            }
        }
    }
}
