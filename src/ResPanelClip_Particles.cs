/*
 * Empty clip type for particle entries; it adds nothing to ResourcesPanelBasicClip.
 */
using UnityEngine.EventSystems;
using UnityEngine;

public class ResPanelClip_Particles : ResourcesPanelBasicClip
{
}
