/*
 * Builds the list of 3D animation entries, filtered by the type chosen in AnimationWindow3DObjects
 * and by the search keyword. Enabling, a keyword edit, a type change (through the delegate from
 * GetTypeFilterChangeCallBack) and SetDirty only raise isDirty. Update then rebuilds at most once
 * per frame through ReDrawAnims. A rebuild re-reads every animation, hands the full list to
 * UpdateAnimateTypies, drops other types and keeps entries with a positive keyword score. Entries
 * come from the DataStruct pool, and their clicks select the animation in the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class AnimationScrpits3DLister : RectMonoBehaviour
{
    private DataStruct ds = new DataStruct();
    [SerializeField]
    AnimationScrpits3DLi prefab;
    List<string> updatedAnimationTypies = new List<string>();
    [SerializeField]
    GameObject none_anims_tips;
    [SerializeField]
    VisionSearchField keywordField;
    bool isInit;

    /// <summary>
    /// Runs once. It falls back to a child entry as the template when none is assigned, and hides
    /// that template so only pooled copies appear.
    /// </summary>
    void InitIfNotInit()
    {
        if (isInit)
            return;
        isInit = true;
        if (!prefab)
            prefab = GetComponentInChildren<AnimationScrpits3DLi>();
        ds.prefab = prefab;
        prefab.gameObject.SetActive(false);
        keywordField.OnKeyWordChanged.AddListener(keywordChanged);
        UpdateAnimateTypies(VisionAnimateScriptCenter.ListAllAnimations());
    }

    void Update()
    {
        if (isDirty)
            ReDrawAnims();
    }

    private void ReDrawAnims()
    {
        // Without a template it returns before clearing isDirty, so the rebuild is retried every
        // frame.
        if (!ds.prefab)
            return;
        isDirty = false;


        //1.查出所有动画
        var ans = VisionAnimateScriptCenter.ListAllAnimations();
        UpdateAnimateTypies(ans);

        //2.根据当前选择的类别排除不需要的类型
        var type = AnimationWindow3DObjects.instance.GetTypeFilter();
        if (!string.IsNullOrEmpty(type))
        {
            // A null or empty type means all types; the "all" toggle sends an empty string.
            ans.RemoveAll(ani => type != ani.Type);
        }
        var filter = GetFilters();
        if (filter == null || filter.Length == 0)
        {
            RedrawAnimationScList(ans);
            return;
        }
        // Keeps animations that match at least one keyword. For example, "run" against the name
        // "fast run" scores 1 and is kept.
        RedrawAnimationScList(ans.FindAll(anim => MatchFilters(filter, anim) > 0));
    }

    protected override void OnEnable()
    {
        InitIfNotInit();
        setDirty();
    }

    public Action GetTypeFilterChangeCallBack()
    {
        return setDirty;
    }

    private void keywordChanged(string kw)
    {
        keyword = kw;
        setDirty();
    }


    /// <summary>
    /// Clears the previous entries and shows the empty tip when nothing matches. Each entry is
    /// moved to the end of its parent, so screen order follows the list order.
    /// </summary>
    private void RedrawAnimationScList(List<AnimationInfo> anims)
    {
        ds.ClearAlreadyDisplay();
        int count = anims.Count;
        none_anims_tips.gameObject.SetActive(count == 0);
        for (int i = 0; i < count; i++)
        {
            var animInfo = anims[i];
            var t = ds.GetT();
            ds.alreadyDisplay.Add(t);
            t.Prepare();
            t.SetItem(animInfo);
            (t as AnimationScrpits3DLi).SetCallback(setActiveClass);
            t.transform.SetAsLastSibling();
        }
    }

    private void setActiveClass(AnimationInfo anim)
    {
        AnimationWindow3DObjects.instance.SetActiveAnimInfo(anim);
    }

    public void SetDirty()
    {
        setDirty();
    }

    private void setDirty()
    {
        isDirty = true;
    }
    bool isDirty = false;
    string keyword;

    /// <summary>
    /// Adds one point per non-empty filter for a match in the name, one per matching keyword, and
    /// one for the type, using case-sensitive Contains. Filters ["walk","run"] with the name "walk
    /// fast", keywords ["run"] and the type "move" score 2.
    /// </summary>
    private int MatchFilters(string[] filters, AnimationInfo info)
    {
        var point = 0;
        for (int i = 0, c = filters.Length; i < c; i++)
        {
            string key = filters[i];
            if (string.IsNullOrEmpty(key))
                continue;
            if (info.Name.Contains(key))
                point++;
            for (int j = 0, k = info.Keywords.Length; j < k; j++)
            {
                if (info.Keywords[j].Contains(key))
                    point++;
            }
            if (info.Type.Contains(key))
                point++;
        }
        return point;
    }

    private string[] GetFilters()
    {
        // The separators are comma, period, fullwidth comma, ideographic full stop and space.
        var delimiters = ",.，。 ";
        if (string.IsNullOrEmpty(keyword))
            return new string[0];
        // Adjacent separators leave empty strings: "a, b" gives ["a","","b"]. MatchFilters skips
        // the empty ones.
        return keyword.Split(delimiters.ToCharArray());
    }
}
