// Stand-in for the Unity engine's UnityEngine.EventSystems: UIBehaviour and the EventSystem's selection.
namespace UnityEngine.EventSystems {
    public abstract class UIBehaviour : MonoBehaviour {
    }

    public class EventSystem : UIBehaviour {
        public static EventSystem current { get; set; } = new EventSystem();

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }
}
