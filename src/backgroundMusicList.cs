/*
 * Lists the project's background music clips as rows and mirrors the project's bgm loop flag in a
 * toggle. Each time the panel is enabled, or when Redraw is called, the old rows are cleared and
 * one row is requested from ds for each clip, in project order. The toggle writes back to the
 * project only when its value differs from the project's. SetActive fades the panel's alpha and
 * scales its height with it, and Visible changes one frame after the call.
 */
using TalbevikCor.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vision.MovieDirector;
using static Vision.MovieDirector.Editor;

public class backgroundMusicList : RectMonoBehaviour
{
    [SerializeField]
    Toggle loopBgm;
    [SerializeField]
    backgroundMusicListLi prefab;
    IEnumerator animCor;
    public bool Visible { get; private set; }

    /// <summary>
    /// ds hands out row items through GetT and records the rows currently shown in alreadyDisplay.
    /// </summary>
    DataStruct ds = new DataStruct();
    /// <summary>
    /// Full height read at Start; the animation sets the height to this value times the alpha.
    /// </summary>
    float originHeight;

    override protected void Start()
    {
        loopBgm.onValueChanged.AddListener(SetBgmLoopState);
        originHeight = Rect.rect.size.y;
        backgroundMusicUtility.tellInstance(this);
    }

    private void SetBgmLoopState(bool arg0)
    {
        MDProject proj = Vision.MovieDirector.Editor.Project;
        // Writes only on a real change, so setting loopBgm.isOn from the project in OnEnable does
        // not call SetLoopBgm again.
        if (proj != null && proj.bgmLoop != arg0)
        {
            proj.SetLoopBgm(arg0);
        }
    }

    override protected void OnEnable()
    {

        // On the first enable, the template row is given to ds and hidden, so it never shows as a
        // list entry.
        if (ds.prefab == null)
        {
            ds.prefab = prefab;
            this.prefab.gameObject.SetActive(false);
        }
        // Clears the previous rows before rebuilding, so repeated enables do not duplicate
        // entries.
        ds.ClearAlreadyDisplay();
        List<BackgroundMusicClip> bgms = backgroundMusicUtility.ProjectInstance?.bgmAudios;
        // With no project or no clip list, the list stays empty and the loop toggle keeps its old
        // value.
        if (bgms == null) { return; }
        int length = bgms.Count;
        for (int i = 0; i < length; i++)
        {
            DataStructClip item = ds.GetT();
            item.Prepare();
            ds.alreadyDisplay.Add(item);
            item.SetItem(bgms[i]);
            // Moving each row to the end keeps the on-screen order the same as the order of
            // bgmAudios.
            item.transform.SetAsLastSibling();

        }
        loopBgm.isOn = backgroundMusicUtility.ProjectInstance.bgmLoop;
    }

    public void SetActive(bool visible)
    {
        if (animCor != null) { TalbevikCor.Unity.CoroutineHelper.Kill(animCor); }
        animCor = TalbevikCor.Unity.CoroutineHelper.PushCoroutine(showhideAnimate(visible));
    }

    IEnumerator showhideAnimate(bool visible)
    {
        yield return null;
        // Visible is set only after the first frame has passed, so a second toggle within the same
        // frame still reads the old value.
        Visible = visible;
        gameObject.SetActive(true);
        UnityEngine.CanvasGroup group = VisionHelper.RawComponent<UnityEngine.CanvasGroup>(this);
        float destinateAlpha = visible ? 1 : 0.6f;
        while (true)
        {
            UnityEngine.Vector2 xx = Rect.rect.size;
            if (UnityEngine.Mathf.Abs(group.alpha - destinateAlpha) < 0.01f)
            {
                group.alpha = destinateAlpha;
                // At the end the height snaps to exactly the target alpha times originHeight;
                // hidden ends at 0.6 × originHeight before the object is deactivated.
                xx.y = destinateAlpha * originHeight;
                Rect.sizeDelta = xx;
                break;
            }
            group.alpha = UnityEngine.Mathf.Lerp(group.alpha, destinateAlpha, 0.225f);
            xx.y = group.alpha * originHeight;
            Rect.sizeDelta = xx;
            yield return new UnityEngine.WaitForEndOfFrame();
        }
        animCor = null;
        gameObject.SetActive(visible);
    }

    internal void Redraw()
    {
        // Rebuilds the rows through the same path as enabling; backgroundMusicUtility.Delete calls
        // this while clips remain.
        OnEnable();

    }
}
