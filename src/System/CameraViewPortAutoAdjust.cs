/*
 * Declares an empty camera component; the obsolete-as-error attribute makes any use fail to
 * compile.
 */
namespace System
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    [Obsolete("", true)] 
    [RequireComponent(typeof (Camera))] 
    public class CameraViewPortAutoAdjust : MonoBehaviour
    {
    }
}
