// Stand-in for Unity's UnityEngine.EventSystems.BaseEventData: the event data that goes with an EventSystem.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
