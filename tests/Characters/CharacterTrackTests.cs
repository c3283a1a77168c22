/*
 * Builds an inactive character timeline row, sets its channel tracks into the row's fields by
 * reflection, and binds a character that has an empty character file. The test checks the row's
 * name, the name field, that the motion_sec channel is dropped and the expanded height of 113. It
 * then calls expandChannels and checks the row folds to 31, hides its channels and turns the
 * expand button 90 degrees.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class CharacterTrackTests
{
    [Fact]
    public void ACharactersRowDropsTheTracksItHasNoModuleForAndFoldsToItsHeader()
    {
        var row = new GameObject("row", typeof(RectTransform));
        var role = new GameObject("小明");
        using (new TempWorkCache())
            try
            {
                // Inactive before the components are added, so none of them runs Awake or OnEnable
                // before the fields are set.
                row.SetActive(false);
                var track = row.AddComponent<TimelineCharacter>();
                // Adds a child component and stores it in the track field of the same name.
                T Add<T>(string field) where T : Component { var c = UiKit.Add<T>(field, row); UiKit.Set(track, field, c); return c; }
                Add<TimelineCharacter_Main>("main");
                var motion = Add<TimelineCharacter_Motions>("motion");
                var second = Add<TimelineCharacter_MotionSecond>("motion_sec");
                Add<TimelineCharacter_Transforms>("trans");
                Add<TimelineCharacter_Dialog>("dialog");
                Add<TimelineCharacter_MotionsBlink>("blinks");
                var name = Add<InputField>("characterNameField");
                var expand = Add<Button>("expandButton");
                var character = role.AddComponent<CharacterBehaviour>();
                var file = (VisionFileCharacter)UiKit.Call(typeof(VisionFileCharacter), "CreateEmpty");
                UiKit.Set(character, "referenceFile", file);
                // The file and the character are linked both ways.
                UiKit.Set(file, "Role", character);

                UiKit.Call(track, "SetController", character);
                Assert.Same(track, character.ReferenceTimeline);
                // The row is named "charater_" followed by the role's GameObject name.
                Assert.Equal("charater_小明", track.name);
                Assert.Equal("小明", name.text);
                // The motion_sec field is cleared by SetController.
                Assert.Null(UiKit.Get(track, "motion_sec"));
                var rect = (RectTransform)row.transform;
                Assert.Equal(113f, rect.sizeDelta.y);

                UiKit.Call(track, "expandChannels");
                // Folded to its header, the row drops from 113 to 31.
                Assert.Equal(31f, rect.sizeDelta.y);
                Assert.False(motion.gameObject.activeSelf);
                Assert.Equal(90f, expand.transform.localEulerAngles.z, 3);
                EngineLoop.RunFrame();
                // Unity's == reports a destroyed object as null even though the reference is not,
                // and destruction completes only after the frame, hence the frame and this form of
                // check.
                Assert.True(second == null);
            }
            finally
            {
                Object.DestroyImmediate(row);
                Object.DestroyImmediate(role);
            }
    }
}
