using UnityEngine;

public class CanvasTopMostPixelPrefect : MonoBehaviour
{
    [SerializeField]
    RectTransform mainContainer;
    // Start is called before the first frame update
    void Start()
    {
        // The lambda reads mainContainer each time it is called, so later reassignments of the
        // field are seen.
        Global.Param.TryUpdateParamGetter("top_most_pixelprefect_main_container", () => this.mainContainer);
    }
}
