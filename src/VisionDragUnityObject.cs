/*
 * An empty component marked obsolete with error set to true, so any code that references it fails
 * to compile.
 */
using TalbevikCor.Unity.Common;
using UnityEngine;


[System.Obsolete("Did not use this control window dragmove", true)]
[DefaultExecutionOrder(65535)]
public class VisionDragUnityObject : MonoBehaviour
{
}
