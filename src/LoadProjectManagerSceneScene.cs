/*
 * Loading screen for the project file path held in the static markAsToLoad. An empty path or
 * missing file shows an error and schedules App.LoadHomePage through CoroutineHelper.DoInLater.
 * Otherwise a coroutine waits for VisionSceneHelper to decompress and load the scene, forwarding
 * its progress text to the logger. It then records the file as the save target unless
 * ClearOnNextLoad was set, resets that flag and opens the editor.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Vision.MovieDirector.Editor;
/// <summary>
/// 不允许出现 update 等函数到加载场景
/// </summary>
public class LoadProjectManagerSceneScene : MonoBehaviour {
    public static bool ClearOnNextLoad=false;

    public static string markAsToLoad = string.Empty;

    [SerializeField]
    private Text title;

    [SerializeField]
    private uguiTextLogger loger;

    void Start() {
        if (string.IsNullOrEmpty(markAsToLoad)||!System.IO.File.Exists(markAsToLoad)) {
            title.text = "未找到工程";
            loger.LogError("未找到工程文件或者文件不正确");
            TalbevikCor.Unity.CoroutineHelper.DoInLater(App.LoadHomePage,3);
            return;
        }

        TalbevikCor.Unity.CoroutineHelper.PushCoroutine(AsyncDecompressAndLoadScene());
    }

    private IEnumerator AsyncDecompressAndLoadScene() {

        title.text = "请稍候";
        loger.Log("请稍候>...");
        string zipFile = markAsToLoad;
        // Cleared before loading, so re-entering this scene does not load the same file again.
        markAsToLoad = string.Empty;
        yield return VisionSceneHelper.AsyncDecompressAndLoadScene(zipFile,
            log=> {
                loger.Log(log);
            });

        if (!ClearOnNextLoad) {
            ProjectSaver.SetSaveFileName(zipFile);
        }
        ClearOnNextLoad = false;
        App.LoadEditor();
    }

}
