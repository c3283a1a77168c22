/*
 * Extension methods that apply a CharacterOptions set to a character hierarchy, deactivating each
 * path listed in Hiden and activating each path in Shown.
 */
using UnityEngine;
using v3dCharacter;
using v3dCharacter.Character;
public static class CharacterObjectHelper
{
    public static void UpdateOptions(this CharacterBehaviour character, CharacterOptions charset)
    {
        UpdateOptions(character.transform, charset);
    }

    private static void UpdateOptions(this Transform character, CharacterOptions charset)
    {
        if (charset == null)
            return;
        // Hides run before shows, so a path listed in both ends up active.
        foreach (string hide in charset.Hiden)
        {
            tryHide(character, hide);
        }
        foreach (string show in charset.Shown)
        {
            tryShow(character, show);
        }
    }
    public static void UpdateOptions(this CharacterObject character, CharacterOptions charset)
    {
        UpdateOptions(character.Character.transform, charset);
    }

    static void tryHide(Transform transform, string hide)
    {
        UpdateChildVisible(transform, hide, false);
    }

    static void tryShow(Transform transform, string show)
    {
        UpdateChildVisible(transform, show, true);
    }

    public static void UpdateChildVisible(this Transform current, string path, bool visible)
    {
        // The first segment is skipped and stands for the root itself: "Body/Hair/Long" finds Hair
        // and then Long under current.
        string[] paths = path.Split('/');
        for (int i = 1; i < paths.Length; i++)
        {
            string subname = paths[i];
            // A missing segment leaves current null, and the whole path is then ignored.
            if (current)
                current = current.Find(subname);
        }
        if(current)
            current.gameObject.SetActive(visible);
    }
}
