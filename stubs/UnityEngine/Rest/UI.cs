// Stand-in for Unity's UnityEngine.UI components (engine stand-in, not Unity's code). Nothing is drawn:
// the components keep what is set. The host clicks a Button with `button.onClick.Invoke()`.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
        float fill = 1f;
    }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick { get; set; } = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged { get; set; } = new UnityEvent<bool>();
        bool on;

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
    }

    public class Slider : Selectable
    {
        public UnityEvent<float> onValueChanged { get; set; } = new UnityEvent<float>();
        float current;

        public float value
        {
            get { return current; }
            // The range is fixed at 0 to 1 in this stub, with no minValue, maxValue or
            // wholeNumbers; Unity's Slider clamps to its minValue and maxValue, which default to 0
            // and 1 but can be changed.
            set
            {
                value = Mathf.Clamp01(value);
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        static InputField focused;

        public string text { get; set; } = "";
        public bool isFocused { get { return focused == this; } }

        public void ActivateInputField() { focused = this; }

        internal static void ResetFocus() { focused = null; }
    }
}
