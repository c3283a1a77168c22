/*
 * Pooled entry that Prepare shows and Recycle hides by toggling its game object.
 */
using UnityEngine;

public class ResourceContentDrawer : MonoBehaviour, IRecyclable
{
    public void Prepare()
    {
        gameObject.SetActive(true);
    }

    public void Recycle()
    {
        gameObject.SetActive(false);
    }
}
