/*
 * Pairs a target transform with an optional interactivity check and an input source for the view
 * tools. CanInteractive returns false when no check was supplied, and otherwise returns whatever
 * the check returns.
 */
using System;
using UnityEngine;
using Camera = UnityEngine.Camera;

/// <summary>
/// 特定镜头使用的视图控制器
/// </summary>
public class ViewControlTarget
{
    private Func<bool> canInteractiveFun;

    /// <summary>
    /// 控制工具读取的Input
    /// </summary>
    public IViewControllerInput Input;
    public Transform Target { get; private set; }
    public string Name => Target.name;

    public ViewControlTarget(Transform target, Func<bool> canInteractive) : this(target)
    {
        canInteractiveFun = canInteractive;
    }

    public bool CanInteractive()
    {
        return canInteractiveFun != null && canInteractiveFun();
    }

    public ViewControlTarget(Transform target)
    {
        Target = target;
    }
}
