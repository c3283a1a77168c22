/*
 * Writes the container's size, panel length, first and last points and panel size to a Text every
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;
public class demoSizeDebuger : MonoBehaviour {
    public VerticalItemsContainer container;

    public Text text;

    private void Update () {
        text.text = string.Format("COM Size:{0}\n Length :{1}\t{2}\t{3}\nPANELSIZE:{4}", container.Size, container.GetPanelLength(), container.GetFirstPoint(), container.GetLastPoint(),container.PanelSize);
    }
}
