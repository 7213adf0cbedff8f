// Stand-in for the Unity engine's UnityEngine.EventSystems: UIBehaviour and the EventSystem, whose selection is not kept.
namespace UnityEngine.EventSystems {
    public abstract class UIBehaviour : MonoBehaviour {
    }

    public class EventSystem : UIBehaviour {
        public static EventSystem current { get; } = new EventSystem();

        public void SetSelectedGameObject(GameObject selected) { }
    }
}
