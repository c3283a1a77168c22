/*
 * Subtitle drawer whose SetProperty does nothing, so nothing is bound.
 */
using UnityEngine;
using UnityEngine.UI;
using Vision.MovieDirector;
public class GaldaNixDrawer_SubRip : TalbevikCor.PropertyDrawer<GaldaNix_SubRip>
{
	public override void SetProperty(GaldaNix_SubRip property)
	{
	}
}
