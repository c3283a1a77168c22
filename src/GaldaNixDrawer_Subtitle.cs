/*
 * Subtitle-editor drawer holding only serialized lister and scrollbar references.
 */
using UnityEngine;
using UnityEngine.UI;

public class GaldaNixDrawer_Subtitle : TalbevikCor.PropertyDrawer<GaldaNix_Subtitle>
{
	[SerializeField] private HiePropertties_SubtitleDrawer itemLister;
	[SerializeField] private Scrollbar slider;

}
