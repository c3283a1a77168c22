/*
 * Adds no members; showing and hiding come entirely from ResourceContentDrawer's Prepare and
 * Recycle.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceContentDrawerAudioClip : ResourceContentDrawer
{

}
