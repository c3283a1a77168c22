/*
 * Builds an inactive character whose motion module is registered both as its animation controller
 * and under the CharacterMotion type. It also builds a timeline motion track drawn from a clip
 * prefab. AddMotion places a new motion at the track's represent time and shortens it to fit
 * before the next motion. RedrawContent pushes a dragged motion back so it no longer overlaps its
 * neighbour. representTime is a static on the track type, so its value is saved before the test
 * and restored after it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evravel.Data.Character;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class CharacterMotionTrackTests
{
    // a character with its motion module, as initRoleModules leaves it, kept inactive (no scene to start in)
    static CharacterBehaviour Character()
    {
        var go = new GameObject("character");
        // Switched off before any component is added, so Unity runs no Awake or OnEnable on them
        // while there is no scene to start in.
        go.SetActive(false);
        var character = go.AddComponent<CharacterBehaviour>();
        var motions = go.AddComponent<CharacterMotionBehaviour>();
        motions.Init(character);
        UiKit.Set(motions, "states", new List<AnimationStateInfo>
        {
            new AnimationStateInfo { stateName = "Base.Wave", condition = "wave", destinationState = new AnimationClipInfo { length = 2f } },
            new AnimationStateInfo { stateName = "Base.Nod", condition = "nod", destinationState = new AnimationClipInfo { length = 0.1f } },
        });
        // Both links point at the same module: AnimCtrl reads animCtrl, and module lookups go
        // through Modules by clip type.
        UiKit.Set(character, "animCtrl", motions);
        character.Modules.Add(typeof(CharacterMotion), motions);
        return character;
    }

    /// <summary>
    /// Builds the track inactive, with an "add" button and a hidden clip prefab carrying a label.
    /// </summary>
    static TimelineCharacter_Motions Track(out GameObject root)
    {
        root = new GameObject("motion track", typeof(RectTransform));
        root.SetActive(false);
        ((RectTransform)root.transform).sizeDelta = new Vector2(4000, 30);
        var track = root.AddComponent<TimelineCharacter_Motions>();
        FrameKit.Put<Button>(track, "add");
        var prefab = UiKit.Add<TimelineCharacter_MotionsClip>("motion", root);
        UiKit.Add<Text>("label", prefab.gameObject);
        // Uses the type of the track's existing ds if it has one, otherwise the non-public nested
        // DataStruct of TimelineCharacter_, and fills a new instance with the clip prefab.
        var ds = Activator.CreateInstance(UiKit.Get(track, "ds")?.GetType() ?? typeof(TimelineCharacter_).GetNestedType("DataStruct", System.Reflection.BindingFlags.NonPublic));
        UiKit.Set(ds, "prefab", prefab);
        UiKit.Set(track, "ds", ds);
        prefab.gameObject.SetActive(false);
        // The track is switched on only after ds and the prefab are in place, so any Awake or
        // OnEnable of the track already sees them.
        root.SetActive(true);
        return track;
    }

    [Fact]
    public void ANewMotionFitsTheGapBeforeTheNextOneAndADraggedMotionIsPulledBackBetweenItsNeighbours()
    {
        EditorMainKit.PutEditorData();
        var character = Character();
        var track = Track(out var root);
        // Saved here so the finally block can restore the static for other tests.
        var before = UiKit.Get(typeof(TimelineCharacter_Motions), "representTime");
        try
        {
            character.AnimCtrl.GetList().Add(new CharacterMotion { motion = "walk", start = 0, end = 1 });
            character.AnimCtrl.GetList().Add(new CharacterMotion { motion = "sit", start = 4, end = 6 });
            UiKit.Call(track, "Redraw", character);
            FrameKit.Frames();
            // One drawn clip for each of the two motions in the list.
            Assert.Equal(2, track.getClips().Count);

            // a two-second wave chosen at 3 s ends where sitting starts; a nod still gets its 0.2 s
            UiKit.Call(track, "SetRepresentTime", 3f);
            UiKit.Call(track, "AddMotion", "wave");
            UiKit.Call(track, "SetRepresentTime", 1f);
            UiKit.Call(track, "AddMotion", "nod");
            var list = character.AnimCtrl.GetList();
            var wave = list.Single(m => m.motion == "wave");
            // A 2 s wave at 3 s would end at 5, but sit starts at 4, so it is cut to end at 4.
            Assert.Equal((3f, 4f), (wave.start, wave.end));
            var nod = list.Single(m => m.motion == "nod");
            // The nod starts at 1, where walk ends, and ends at 1 + 0.2 = 1.2, not at 1 + its 0.1
            // s clip length.
            Assert.Equal(1.2f, nod.end, 3);

            // sitting dragged onto the wave is put back after it
            var sit = list.Single(m => m.motion == "sit");
            sit.start = 3.5f;
            sit.end = 5.5f;
            UiKit.Call(track, "RedrawContent", (ClipRange)sit);
            // Moved to 3.5–5.5, sit overlaps wave (3 to 4); its start is pulled to 4 and its end
            // stays at 5.5, so it is shortened rather than shifted.
            Assert.Equal((4f, 5.5f), (sit.start, sit.end));
            FrameKit.Frames();
            // The four clips are walk, nod, wave and sit.
            Assert.Equal(4, track.getClips().Count);
        }
        finally
        {
            UiKit.Set(typeof(TimelineCharacter_Motions), "representTime", before);
            UnityEngine.Object.DestroyImmediate(root);
            UnityEngine.Object.DestroyImmediate(character.gameObject);
        }
    }
}
