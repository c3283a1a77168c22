/*
 * Supplies the dialog track's clips. The source list comes from the character controller, and a
 * new dialog starts with its offset at the head tracker's local position. ReComputeClips rebuilds
 * the list from the displayed clip views, in display order.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using UnityEngine;
using Vision;

public class TimelineCharacter_Dialog : TimelineCharacter<CharacterDialogContent>
{
    protected override List<CharacterDialogContent> GetSource()
    {
        return ctrl.Get<CharacterDialogContent>() ;
    }
    protected override CharacterDialogContent CreateNew()
    {
        return new CharacterDialogContent() { data = { offset = ctrl.Canvas.HeadTrace.transform.localPosition } };
    }
    public List<CharacterDialogContent>  ReComputeClips()
    {
        List<CharacterDialogContent> ret = new List<CharacterDialogContent>();
        foreach(TimelineCharacter_Clip t in ds.alreadyDisplay)
        {
            // The as-cast yields null for any displayed clip that is not a CharacterDialogContent.
            ret.Add(t.Clip as CharacterDialogContent);
        }
        return ret;
    }
}
