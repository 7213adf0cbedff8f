// Stand-in for the Unity engine's UnityEngine.UI: the UI components' state (no rendering, no layout).
// Listeners are added at run time only, so clones start with empty events.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
    public abstract class Graphic : UIBehaviour {
        public Color color { get; set; } = Color.white;
    }

    public class Text : Graphic {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic {
        float fill = 1f;

        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }

    public class RawImage : Graphic {
    }

    public class Selectable : UIBehaviour {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable {
        [field: System.NonSerialized] public UnityEvent onClick { get; set; } = new UnityEvent();
    }

    public class Toggle : Selectable {
        public bool isOn { get; set; }
    }

    public class InputField : Selectable {
        public string text { get; set; } = "";
    }
}
