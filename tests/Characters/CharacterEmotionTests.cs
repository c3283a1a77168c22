/*
 * Checks the emotion timeline of CharacterEmotionBehaviour. Each order added with AddEmotionOrder
 * lasts one second. An earlier order that runs into a later one ends 0.1 s before the later one
 * starts. An order whose time falls inside an existing emotion renames that emotion instead of
 * adding a new one. A second test seeks while the player is paused and reads the Animator
 * parameter of the emotion at that time.
 */
using Evravel.Data.Character;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class CharacterEmotionTests
{
    /// <summary>
    /// Builds an Animator and an emotion behaviour with two face emotions, each driving one
    /// Animator parameter: happy to 1, angry to 0.8.
    /// </summary>
    static CharacterEmotionBehaviour Face(GameObject go)
    {
        var animator = go.AddComponent<Animator>();
        var face = go.AddComponent<CharacterEmotionBehaviour>();
        // The cast picks the CharacterBehaviour overload of Init for a null argument.
        face.Init((CharacterBehaviour)null);
        UiKit.Set(face, "faceEmotions", new[]
        {
            new EmotionDetail { name = "happy", values = new[] { new ConfigValue { Name = CharacterEmotionBehaviour.k_happy, value = 1 } } },
            new EmotionDetail { name = "angry", values = new[] { new ConfigValue { Name = CharacterEmotionBehaviour.k_angry, value = 0.8f } } },
        });
        return face;
    }

    [Fact]
    public void AnEmotionLastsASecondIsCutShortOfTheNextAndRenamesOneAlreadyThere()
    {
        var go = new GameObject("role");
        try
        {
            var face = Face(go);
            UiKit.Call(face, "AddEmotionOrder", "happy", 2f);
            UiKit.Call(face, "AddEmotionOrder", "angry", 1.5f);
            UiKit.Call(face, "AddEmotionOrder", "angry", 2.5f);
            Assert.Equal(2, face.emotions.Count);
            // The happy order at 2 s (2 to 3) was renamed by the angry order at 2.5 s; it keeps
            // its times and its place first in the list.
            Assert.Equal(("angry", 2f, 3f), (face.emotions[0].emotion, face.emotions[0].start, face.emotions[0].end));
            Assert.Equal(("angry", 1.5f), (face.emotions[1].emotion, face.emotions[1].start));
            // The angry order at 1.5 s would end at 2.5 s, but happy starts at 2, so it ends at 2
            // - 0.1 = 1.9.
            Assert.Equal(1.9f, face.emotions[1].end, 4);
        }
        finally { Object.DestroyImmediate(go); }
    }

    [Fact]
    public void SeekingWhilePausedSetsTheFaceOfTheEmotionThereAndClearsItOutside()
    {
        var go = new GameObject("role");
        try
        {
            var face = Face(go);
            var animator = go.GetComponent<Animator>();
            // Player.isPlaying is static; setting it false gives the paused state that Seek needs
            // to write the face.
            Player.isPlaying = false;
            UiKit.Call(face, "AddEmotionOrder", "happy", 2f);
            face.Seek(2.5f);
            // 2.5 s lies inside happy (2 to 3), so its parameter takes the configured value 1.
            Assert.Equal(1f, animator.GetFloat(CharacterEmotionBehaviour.k_happy));
            face.Seek(5f);
            // 5 s is outside every emotion, so the parameter is set back to 0.
            Assert.Equal(0f, animator.GetFloat(CharacterEmotionBehaviour.k_happy));
        }
        finally { Object.DestroyImmediate(go); }
    }
}
