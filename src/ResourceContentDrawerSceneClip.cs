/*
 * Declares nothing, so Prepare activates and Recycle deactivates its game object as in the base
 * class.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceContentDrawerSceneClip : ResourceContentDrawer
{

}
