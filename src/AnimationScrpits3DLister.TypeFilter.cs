/*
 * Collects the distinct non-empty animation types in order and pushes them to the
 * AnimationWindow3DObjects on the same object only when the set changed.
 */
using System.Collections.Generic;

public partial class AnimationScrpits3DLister
{
    /// <summary>
    /// 从动画列表里按出现顺序取出所有类别, 与上次不同时才让类别筛选栏重画.
    /// 窗口在同一物体上: OnEnable 里第一次调用时窗口还没有 Start (instance 还没设).
    /// </summary>
    void UpdateAnimateTypies(List<AnimationInfo> anims)
    {
        var typies = new List<string>();
        foreach (var anim in anims)
        {
            if (!string.IsNullOrEmpty(anim.Type) && !typies.Contains(anim.Type))
                typies.Add(anim.Type);
        }
        // Same count and no new entry means the same set, with order ignored, so stored [a,b]
        // against new [b,a] skips the redraw.
        if (typies.Count == updatedAnimationTypies.Count && !typies.Exists(t => !updatedAnimationTypies.Contains(t)))
            return;
        updatedAnimationTypies = typies;
        GetComponent<AnimationWindow3DObjects>().UpdateTypies(typies);
    }
}
