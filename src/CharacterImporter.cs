/*
 * Imports a character from a bundle file chosen by the user and places it in the scene. The menu
 * is closed and a file dialog opens; a non-empty path is loaded asynchronously, then
 * deployCharacterByItSource applies the first option set, creates the character at the view
 * centre, names it and signals completion.
 */
using TalbevikCor;
using UnityEngine;
using System.Linq;

public static class CharacterImporter
{
    public static void ImpoCharacterFromDisk()
    {
        MovieDirectorMenu.CloseMenu();
        FileBrowser.OpenFileAsync("万彩3D角色数据|*.vcab", (file) =>
        {
            // An empty result from the dialog is treated as a cancel and only logged.
            if (!string.IsNullOrEmpty(file))
            {
                CharacterImporter.ImportCharacterFromAssetBundleFile(file);
            }
            else
            {
                TalbevikDebug.LogEditor("Cancel import character", TalbevikDebugLogType.Normal_5);
            }
        });

    }

    public static void ImportCharacterFromAssetBundleFile(string fileName)
    {
        ResourceContentCharacterRawFile.AsyncLoadAndDeploy(fileName, source => deployCharacterByItSource(source));

    }
    static void deployCharacterByItSource(ResourceContentCharacter source)
    {
        // FirstOrDefault gives null when the character has no option sets.
        v3dCharacter.Character.CharacterOptions selecting = source.Character.m_data_obj.CharacterSelections.FirstOrDefault();
        // The character is placed at the centre of the current view with no rotation.
        Vector3 position = VisionModelDeployer.ComputeViewCenterPosition();
        Quaternion rotation = Quaternion.identity;



        v3dCharacter.Character.CharacterDataObject data = source.Character.m_data_obj;
        GameObject prefab = source.Character.Character;



        // The options are applied to the source before the character is created from it.
        CharacterObjectHelper.UpdateOptions(source.Character, selecting);
        var character = AssetDeployer.CreateCharacter(source, selecting, position, rotation, data,prefab);
        // Named after the first description, so at least one description must exist.
        character.name = source.Character.m_data_obj.CharacterDesciptions[0];



        AssetDeployer.OnCharacterCreateFinished(character);
        TalbevikDebug.LogEditor("导入角色完成", Color.blue, TalbevikDebugLogType.Normal_5);
    }
}
