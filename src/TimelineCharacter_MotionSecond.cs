/*
 * Draws a timeline row for a character's speak orders, with a toggle bound to the speaking
 * module's SyncDialogContent flag. While sync is on, Redraw adds a second set of greyed,
 * non-interactable clips that mirror each dialog content range. These clips come from their own
 * pool, ds2. Toggle changes and Redraw set a dirty flag, and Update turns it into a fresh Redraw
 * on the next frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Vision.MovieDirector.Role.AI;
using UnityEngine.EventSystems;

using Vision.MovieDirector;
using UnityEngine.UI;

public class TimelineCharacter_MotionSecond : TimelineCharacter<CharacterSpeakOrder>
{
    [SerializeField] Toggle sync_DiloagMouthShape;

    public CharacterBehaviour Ctrl { get; private set; }

    private bool isDirty = false;

    private CharacterSpeakingBehaviour Control;

    protected override List<CharacterSpeakOrder> GetSource()
    {
        return ctrl.Get<CharacterSpeakOrder>();
    }

    TimelineCharacter_.DataStruct ds2;
    protected override void Start()
    {
        base.Start();
        ds2 = new TimelineCharacter_.DataStruct();
        // ds2 reuses the base pool's prefab, so the mirrored clips are the same view type as the
        // order clips.
        ds2.prefab = ds.prefab;
        sync_DiloagMouthShape.onValueChanged.AddListener(sync_DialogValueChanged);
        SetAddButtonVisible(false);
    }

    private void sync_DialogValueChanged(bool arg0)
    {
        // Control is assigned only in Redraw, so the toggle relies on Redraw having run with a
        // controller first.
        Control.SyncDialogContent= arg0;
        isDirty = true;
    }

    protected override void AddButtonClick()
    {
        parent.AddSecondMotion();
    }

    void Update()
    {
        if (isDirty)
        {
            isDirty = false;
            Redraw(Ctrl);
        }
    }
    internal override void Redraw(CharacterBehaviour ctrl)
    {
        Ctrl = ctrl;
        if (!ctrl)
        {
            return;
        }
        Control = ctrl.GetModule<CharacterSpeakOrder>() as CharacterSpeakingBehaviour;
        sync_DiloagMouthShape.isOn = Control.SyncDialogContent;
        isDirty=true;
        base.Redraw(ctrl);
        // Returns the previous mirrored clips to the pool before the dialog ranges are mirrored
        // again.
        ds2.ClearAlreadyDisplay();
        if (Control.SyncDialogContent) {
            List<CharacterDialogContent> list = Ctrl.Get<CharacterDialogContent>();
            foreach (var item in list)
            {
                var g= ds2.GetT();
                ds2.alreadyDisplay.Add(g);
                g.Prepare();
                (g as TimelineCharacter_MotionSecondClip).SetReferenceGrey(item);
            }
        }
        // Updates only the base pool's order clips; the mirrored clips were set up through
        // SetReferenceGrey just above.
        foreach (var item in ds.alreadyDisplay)
        {
            (item as TimelineCharacter_MotionSecondClip).UpdateGUI();
        }
    }

    internal void AddOrEditMotion()
    {
        Debug.LogError("Add or edit motion");

    }
}
