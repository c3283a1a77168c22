/*
 * An empty subclass; its only behavior is the base class toggling the active state.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceContentDrawerSkybox : ResourceContentDrawer
{

}
