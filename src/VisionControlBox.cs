/*
 * Wires the minimize, restore, maximize and close buttons to WmdMgr and shows only one of restore
 * or maximize to match the full-screen state.
 */
using TalbevikCor.Unity;
using UnityEngine;
using UnityEngine.UI;

using static VisionMovieDirector;
public class VisionControlBox : MonoBehaviour
{
    public Button minix;
    public Button normal;
    public Button maxx;
    public Button Cloex;

    void setResolutionDirty()
    {
        // The viewport is marked dirty at once and again after 0.5, so a second refresh follows
        // the window resize.
        SceneViewPortController.singleton?.SetDirty();
        CoroutineHelper.DoInLater(() =>
        {
            SceneViewPortController.singleton?.SetDirty();
        }, 0.5f);
    }
    void Start()
    {

        minix.onClick.AddListener(WmdMgr.Minisize);
        normal.onClick.AddListener(WmdMgr.FlexSize);
        // Added after FlexSize, so the visibility update reads the state that the resize has set.
        normal.onClick.AddListener(wndStateChanged);
        maxx.onClick.AddListener(WmdMgr.MaxSize);
        maxx.onClick.AddListener(wndStateChanged);
        Cloex.onClick.AddListener(WmdMgr.Close);

        normal.onClick.AddListener(setResolutionDirty);
        maxx.onClick.AddListener(setResolutionDirty);

        // Sets the starting visibility before any click.
        wndStateChanged();
    }
    void wndStateChanged()
    {
        // Restore is shown only in full screen and maximize only otherwise, so exactly one of them
        // is visible.
        normal.gameObject.SetActive(WmdMgr.isFullScreen);
        maxx.gameObject.SetActive(!WmdMgr.isFullScreen);
    }


}
