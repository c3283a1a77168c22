/*
 * Deploys scene assets in two ways. A click deploys the downloaded scene and caches it per entry,
 * and a static path imports a scene file chosen from disk.
 */
using TalbevikCor.Win32;
using System.IO;
using UnityEngine;
using static Vision.MovieDirector.Editor;

public class RemoteResourcePanelLevelArtClip : EvravelAssetPanelClip
{
    protected override void OnPointerClicked()
    {
        loadCheckerIfItNotLoaded();
        // If this click starts the download, nothing is deployed; a later click after the file is
        // Ready deploys it.
        if (assetChecker.CheckAssetStatusAndGetReadyLocalFile())
        {
            DeployScene();
        }
    }

    ResourceContentScene scene;
    private void DeployScene()
    {
        // The scene is built from the file once and reused for later clicks.
        if ( scene == null)
        {
            var file = new FileInfo(GetLocalFileName());
            scene = ResourceContentSceneLocalPureAB.CreateFromFile(file.FullName);
        }
        scene.DeployScene();
    }

    protected override void referenceFileAssetStatusChanged(RemoteAssetStatus arg0)
    {
        switch (arg0)
        {
            case RemoteAssetStatus.unknow:
                break;
            case RemoteAssetStatus.None:
                break;
            case RemoteAssetStatus.NotDownloaded:
                break;
            case RemoteAssetStatus.Downloading:
                break;
            case RemoteAssetStatus.Ready:
                break;
            default:
                break;
        }
    }

    internal static void ImportSceneFromDisk()
    {
        MovieDirectorMenu.CloseMenu();
        FileBrowser.OpenFileAsync("万彩3D角色数据|*.vsab", (file) => {
            // An empty result is a cancelled dialog and is only logged.
            if (!string.IsNullOrEmpty(file))
                ImportSceneFromFile(file);
            else
                TalbevikDebug.LogEditor("Cancel import character");
        });
    }

    private static void ImportSceneFromFile(string filename)
    {
        if (string.IsNullOrEmpty(filename) || !File.Exists(filename))
            return;
        // Scenes imported from disk are built anew each time and deployed asynchronously, unlike
        // the cached click path.
        ResourceContentSceneLocalPureAB.CreateFromFile(filename).DeploySceneAsync();
    }
}
