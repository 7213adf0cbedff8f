// Stand-in for the Unity engine's UnityEngine.UI: the UI components' state (no rendering, no layout).
// Listeners are added at run time only, so clones start with empty events.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public abstract class Graphic : UIBehaviour {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic {
    }

    public class Text : MaskableGraphic {
        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Image : MaskableGraphic {
        float fill = 1f;

        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class RawImage : MaskableGraphic {
    }

    public class Selectable : UIBehaviour {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable {
        public class ButtonClickedEvent : UnityEvent {
        }

        [field: System.NonSerialized] public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable {
        public class ToggleEvent : UnityEvent<bool> {
        }

        bool on;

        [System.NonSerialized] public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn {
            get { return on; }
            set {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable {
        public string text { get; set; } = "";
    }
}
