/*
 * Adds nothing to ResourceContentDrawer, so it keeps only the inherited show-on-Prepare,
 * hide-on-Recycle behavior.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceContentDrawer3DObjects : ResourceContentDrawer
{

}
