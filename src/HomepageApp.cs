using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Vision.MovieDirector;

/// <summary>
/// 首页应用
/// </summary>
public class HomepageApp : MonoBehaviour
{
    /// <summary>
    /// Sets up the log files the first time the home page opens, maximises the window, then opens
    /// the editor after half a second.
    /// </summary>
    void Start()
    {
        if (Vision.Reporter.VisionReporterUtility.Console == null)
            Vision.Reporter.VisionReporterUtility.INIT();
        VisionMovieDirector.WmdMgr.MaxSize();
        StartCoroutine(LoadNextSceneIn(0.5f));
    }


    private IEnumerator LoadNextSceneIn(float s)
    {
        yield return new WaitForSeconds(s);
        Vision.MovieDirector.Editor.App.LoadEditor();
    }
}
