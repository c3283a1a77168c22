/*
 * Reports a grid child's order from its sibling position and shows or hides it by activating its
 * GameObject.
 */
using UnityEngine;

public class GridLayoutChildVisibleController : MonoBehaviour
{
    public virtual int SortIndex => transform.GetSiblingIndex();
    /// <summary>
    /// Uses activeInHierarchy, so an inactive parent keeps this false even after SetVisible(true).
    /// </summary>
    public virtual bool Visible => gameObject.activeInHierarchy;
    internal virtual void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }
}
