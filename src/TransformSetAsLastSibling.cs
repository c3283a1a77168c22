/*
 * Moves this transform to the last sibling position every physics step, so it is drawn above its
 * UI siblings.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TransformSetAsLastSibling : MonoBehaviour
{
    private void FixedUpdate()
    {
        transform.SetAsLastSibling();
    }
}
