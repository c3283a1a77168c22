/*
 * An empty drawer type that keeps the base class activation handling as is.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceContentDrawerTextPreset : ResourceContentDrawer
{

}
