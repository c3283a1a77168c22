// Stand-in for Unity's UnityEngine.EventSystems.EventTrigger: the project only imports its nested names.
namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour { }
}
