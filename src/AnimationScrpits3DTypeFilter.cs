/*
 * Draws the type toggles: an entry labelled "全部动画" with an empty type, then one per animation
 * type. They share one ToggleGroup, so at most one is on. A toggle that turns on raises its type
 * through onFilterChanged. Setup runs lazily on the first RedrawTypies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class AnimationScrpits3DTypeFilter : RectMonoBehaviour
{
    [HideInInspector]
    public UnityStringEvent onFilterChanged=new UnityStringEvent();
    private DataStruct ds = new DataStruct();
    [SerializeField]
    AnimationScrpits3DTypeLi prefab;
    bool isInit = false;
    ToggleGroup group;

    void InitIfNotInit()
    {
        if (isInit)
            return;
        isInit = true;
        ds.prefab = prefab;
        prefab.gameObject.SetActive(false);
        // Every toggle made by DrawFilter joins this group.
        group = VisionHelper.RawComponent<ToggleGroup>(this);
    }


    internal void RedrawTypies(List<string> animationTypies)
    {
        InitIfNotInit();
        ds.ClearAlreadyDisplay();
        // The empty type stands for all animations.
        Toggle global = DrawFilter("", "全部动画");
        //绘制类型过滤器
        for (int i = 0, c = animationTypies.Count; i < c; i++)
        {
            DrawFilter(animationTypies[i], animationTypies[i]);
        }
        // Turns the "all" entry on after each rebuild, so redrawing the types resets the selection
        // to every type.
        global.isOn = true;
    }

    Toggle DrawFilter(string type, string display)
    {
        var t = ds.GetT() as AnimationScrpits3DTypeLi;
        ds.alreadyDisplay.Add(t);
        t.Prepare();
        t.SetFilter(type);
        t.SetDisplayName(display);
        t.SetCallback(filterStateChanged);
        t.Toggle.group = group;
        return t.Toggle;
    }

    private void filterStateChanged(string filter)
    {
        onFilterChanged.Invoke(filter);
    }
}
