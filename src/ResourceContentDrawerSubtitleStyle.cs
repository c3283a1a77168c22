/*
 * Contributes no members and inherits show-on-Prepare and hide-on-Recycle unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceContentDrawerSubtitleStyle : ResourceContentDrawer
{

}
