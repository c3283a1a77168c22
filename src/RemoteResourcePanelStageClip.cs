/*
 * On click, imports the ready local file as a static scene and picks the source type from the
 * asset URL's extension. The static helper instead lets the user choose a .vscene file from disk
 * and imports it with an unknown source type.
 */
using System.IO;
using TalbevikCor.Win32;
using UnityEngine;

public class RemoteResourcePanelStageClip : EvravelAssetPanelClip
{
    protected override void OnPointerClicked()
    {
        loadCheckerIfItNotLoaded();
        if (assetChecker.CheckAssetStatusAndGetReadyLocalFile())
        {
            DeployScene();
        }
    }

    /// <summary>
    /// Holds the Time.time before which clicks are ignored; it starts at 0, so the first click
    /// always passes.
    /// </summary>
    private float cooler = 0f;
    private void DeployScene()
    {
        // Example: a click at 10s sets cooler to 11, so a click at 10.5s returns here and a click
        // at 11.2s proceeds.
        if (cooler > Time.time)
        {
            // delay 1s to click again
            return;
        }
        else
        {
            cooler = Time.time + 1;
        }
        string localFile = GetLocalFileName();
        string extentionName = Path.GetExtension(loadedAssetInfo.url);
        
        // Path.GetExtension keeps the leading dot, and only the three listed casings match, so
        // ".vMap" falls to the default case and shows an error box.
        switch (extentionName)
        {

            case ".VMAP":
            case ".vmap":
            case ".Vmap":
            case "VMAP":
            case "vmap":
            case "Vmap":
                VisionEditor.Editor.Get<Editor3D_3DSceneEditor>().ImportStaticScene(localFile, loadedAssetInfo.name, SceneSourceType.VMap);
                break;

            case "VSCENE":
            case "vscene":
            case "Vscene":
            case ".VSCENE":
            case ".vscene":
            case ".Vscene":
                VisionEditor.Editor.Get<Editor3D_3DSceneEditor>().ImportStaticScene(localFile, loadedAssetInfo.name, SceneSourceType.Vscene);
                break;
            default:
                TalbevikCor.Win32.MessageBox.ShowTopMost("无法加载的数据类型'" + extentionName + "' (" + loadedAssetInfo.name + ")");
                Debug.LogError("格式 '" + extentionName + "' 无法正常加载");
                break;
        }
    }

    static void importVsceneFile(string filename)
    {
        VisionEditor.Editor.Get<Editor3D_3DSceneEditor>().ImportStaticScene(filename, Path.GetFileNameWithoutExtension(filename), 
            SceneSourceType.Unknow);
    }

    internal static void ImportVSceneAsStageFromFile()
    {
        MovieDirectorMenu.CloseMenu();
        FileBrowser.OpenFileAsync("VSCENE工程|*.vscene", file =>
        {
            
            // A null or empty path means the dialog was cancelled.
            if(!string.IsNullOrEmpty(file))
                importVsceneFile(file);
            else
                TalbevikDebug.LogEditor("Cancel import vscene");
        });
        
    }
}
