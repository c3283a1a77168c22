/*
 * Adds no behavior beyond the inherited Prepare and Recycle, which toggle the game object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceContentDrawerImage : ResourceContentDrawer
{

}
