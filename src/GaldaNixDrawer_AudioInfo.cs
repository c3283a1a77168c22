/*
 * Drawer for a GaldaNix_AudioClipInfo property that holds one Text reference.
 */
using UnityEngine;
using TalbevikCor;
using UnityEngine.UI;

public class GaldaNixDrawer_AudioInfo : PropertyDrawer<GaldaNix_AudioClipInfo>
{
    [SerializeField]
    Text infoText;
}
