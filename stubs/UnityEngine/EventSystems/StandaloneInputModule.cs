// Stand-in for Unity's UnityEngine.EventSystems.StandaloneInputModule: the input module an EventSystem is given; no device is read.
namespace UnityEngine.EventSystems
{
    public abstract class BaseInputModule : UIBehaviour { }

    public class StandaloneInputModule : BaseInputModule { }
}
