/*
 * Each LateUpdate, moves every active Renderer in this object's hierarchy onto layer 11.
 */
using UnityEngine;

public class EditorUILayerControl : MonoBehaviour
{
    private void LateUpdate()
    {
        foreach (var item in GetComponentsInChildren<Renderer>())
        {
            item.gameObject.layer = 11;
        }
    }
}
