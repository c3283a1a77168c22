/*
 * Checks that CharacterObjectHelper.UpdateOptions applies an outfit to a character's hierarchy.
 * Objects on the Hiden paths are switched off and those on the Shown paths switched on, and a path
 * with no object behind it is passed over. A path listed in both ends up shown.
 */
using UnityEngine;
using v3dCharacter.Character;
using Xunit;

public class CharacterOutfitOptionsTests
{
    static GameObject Part(string name, Transform parent)
    {
        var go = new GameObject(name);
        // worldPositionStays false keeps the child's local pose as created.
        if (parent) go.transform.SetParent(parent, false);
        return go;
    }

    [Fact]
    public void AnOutfitHidesThenShowsPartsByPathAndSkipsPathsThatAreNotThere()
    {
        var role = Part("Role", null);
        var body = Part("Body", role.transform);
        var hat = Part("Hat", body.transform);
        var glasses = Part("Glasses", body.transform);
        glasses.SetActive(false);
        var hair = Part("Hair", role.transform);
        try
        {
            var outfit = new CharacterOptions
            {
                Hiden = new[] { "Role/Body/Hat", "Role/Hair", "Role/Cape/Hood" },
                Shown = new[] { "Role/Body/Glasses", "Role/Hair" },
            };
            UiKit.Call(typeof(CharacterObjectHelper), "UpdateOptions", role.transform, outfit);
            Assert.False(hat.activeSelf);
            Assert.True(glasses.activeSelf);
            // Hair is on both lists and stays active, so the Shown list takes effect after the
            // Hiden list.
            Assert.True(hair.activeSelf);
            Assert.True(role.activeSelf);
        }
        finally { Object.DestroyImmediate(role); }
    }
}
