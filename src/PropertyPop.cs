/*
 * Base popup shown and hidden by activation; SetOn also moves its parent and itself to the last
 * sibling slot so they sit above their siblings.
 */
using UnityEngine;

public abstract class PropertyPop : MonoBehaviour
{
    public virtual void SetOff()
    {
        gameObject.SetActive(false);
    }

    public virtual void SetOn()
    {
        gameObject.SetActive(true);
        transform.parent.SetAsLastSibling();
        transform.SetAsLastSibling();
    }
}
