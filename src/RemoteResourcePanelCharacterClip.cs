/*
 * Drops a character asset into the scene. The first drop loads the local file and caches the
 * resulting source, and each drop deploys a character from it at the ray hit point, named after
 * the asset.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using v3dCharacter.Character;
using UnityEngine.UI;

public class RemoteResourcePanelCharacterClip : EvravelAssetPanelClip
{
    ResourceContentCharacter Source;



    protected override bool isDragDropModule { get => true; }


    public override void OnDrop(bool hashit, RaycastHit info)
    {
        string fileName = GetLocalFileName();
        // Path.Combine returns fileName unchanged when it is already an absolute path.
        string fileFullPath = Path.Combine(Storage.DocumentRoot, fileName);
        if (Source == null)
        {
            ResourceContentCharacterRawFile.AsyncLoadAndDeploy(fileFullPath, (r) =>
            {
                Source = r;
                deployCharacterByItSource(Source, info, loadedAssetInfo.name);
            });
            // Returning here avoids deploying twice; the load callback does the deploy once the
            // source is ready.
            return;
        }
        deployCharacterByItSource(Source, info, loadedAssetInfo.name);
    }

    private static void deployCharacterByItSource(ResourceContentCharacter source, RaycastHit info, string roleName)
    {
        // The first character selection is used, and its options are applied before the character
        // is created.
        CharacterOptions selection = source.Character.m_data_obj.CharacterSelections.FirstOrDefault();
        Vector3 position = info.point;
        Quaternion rotation = Quaternion.identity;
        CharacterDataObject data_obj = source.Character.m_data_obj;
        GameObject character = source.Character.Character;
        CharacterObjectHelper.UpdateOptions(source.Character, selection);

        var adp = AssetDeployer.CreateCharacter(source, selection, position, rotation, data_obj, character);
        adp.name = roleName;
        AssetDeployer.OnCharacterCreateFinished(adp);
    }

    protected override void referenceFileAssetStatusChanged(RemoteAssetStatus arg0)
    {
    }

    
}
