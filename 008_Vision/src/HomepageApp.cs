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
    /// Maximises the window, then opens the editor after half a second.
    /// </summary>
    void Start()
    {
        VisionMovieDirector.WmdMgr.MaxSize();
        StartCoroutine(LoadNextSceneIn(0.5f));
    }


    private IEnumerator LoadNextSceneIn(float s)
    {
        yield return new WaitForSeconds(s);
        Vision.MovieDirector.Editor.App.LoadEditor();
    }
}
