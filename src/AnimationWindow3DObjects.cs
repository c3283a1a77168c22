/*
 * Runs the animation picker window, reachable through a static instance set in Start. It keeps the
 * type chosen in AnimationScrpits3DTypeFilter and tells the lister on the same GameObject to
 * redraw. List entries report clicks through SetActiveAnimInfo, which becomes CurrentSelected.
 * AddOrUpdateAnimate marks a target and opens the window. Submit closes the window and applies the
 * last selected animation to that target; cancel only closes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AnimationWindow3DObjects : IVisionWindow
{
    enum OperateType { Add,Update }
    [SerializeField]
    private DynamicPropertiesDrawer properties;
    [SerializeField]
    private AnimationScrpits3DTypeFilter typiesFilter;
    private string typeFilter;
    internal void test_OpenAnimateWindow()
    {
        MovieDirectorMenu.CloseMenu();
        Active();
    }
    private Action filterChangedCallback;
    [SerializeField]
    Button cancel;
    [SerializeField]
    Button submit;

    AnimateTransformAnimate ActiveTarget;
    private AnimationInfo lastActive;
    private OperateType operate;

    internal static AnimationInfo CurrentSelected
    {
        get
        {
            // Null until Start has assigned the instance.
            return instance?.lastActive;
        }
    }
    internal static AnimationWindow3DObjects instance = null;

    protected override void Start()
    {
        instance = this;
        typiesFilter.onFilterChanged.AddListener(FilterTypeChanged);
        base.Start();
        // Requires an AnimationScrpits3DLister on the same GameObject.
        filterChangedCallback=GetComponent<AnimationScrpits3DLister>().GetTypeFilterChangeCallBack();
        Deactive();
        cancel.onClick.AddListener(Deactive);
        // Submit listeners run in order: close the window, then apply the selection to
        // ActiveTarget.
        submit.onClick.AddListener(Deactive);
        submit.onClick.AddListener(AddThisAnimToTarget);
    }

    void AddThisAnimToTarget()
    {
        ActiveTarget.UpdateAnimate(lastActive);
    }

    private void FilterTypeChanged(string filter)
    {
        typeFilter = filter;
        filterChangedCallback();
    }

    internal void UpdateTypies(List<string> animationTypies)
    {
        typiesFilter.RedrawTypies(animationTypies);
    }

    internal string GetTypeFilter()
    {
        return typeFilter;
    }

    internal void AddOrUpdateAnimate(AnimateTransformAnimate target)
    {
        ActiveTarget = target;
        ActiveTarget.Mark();
        Active();
    }

    internal void SetActiveAnimInfo(AnimationInfo anim)
    {
        lastActive = anim;
    }
}
