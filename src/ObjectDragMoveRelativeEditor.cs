/*
 * Runs as one shared editor, added to VisionEditor while pointers exist or a pick is pending and
 * removed once neither remains. Run acts only on a left-button press. A pending pick takes
 * priority and consumes the click; otherwise the press selects the nearest pointer under the ray
 * and starts its drag. All state lives in static fields, so only one set of pointers and one
 * pending pick exist at a time.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 在场景里编辑属性面板上的 3D 点: ActivePointSelector 给每个点放一个指针 (PointerSelector),
/// 左键点中指针就选中它并拖动, 拖动结果由指针写回点. PickPosition 则等下一次左键,
/// 把点放到鼠标下的静态物体表面上.
/// </summary>
public class ObjectDragMoveRelativeEditor : editorbase
{
    static readonly ObjectDragMoveRelativeEditor editor = new ObjectDragMoveRelativeEditor();

    static readonly List<PointerSelector> pointers = new List<PointerSelector>();

    static PointBinder picking;

    /// <summary>
    /// 最近一次点中的指针, 它显示为选中的样子.
    /// </summary>
    public static PointerSelector lastHited { get; private set; }

    public ObjectDragMoveRelativeEditor()
    {
        EditorName = "点位编辑";
    }

    public static void ActivePointSelector(PointBinder[] binders)
    {
        // Drops any previous pointers first, so a second call replaces the set rather than adding
        // to it.
        DeactivePointSelector();
        // 指针预制体按类型名登记在资源表里.
        var prefab = Global.Data.Get<PointerSelector>(nameof(PointerSelector));
        foreach (var binder in binders)
        {
            var pointer = UnityEngine.Object.Instantiate(prefab);
            pointer.SetBinder(binder);
            pointers.Add(pointer);
        }
        VisionEditor.Editor?.AddEditor(editor);
    }

    public static void DeactivePointSelector()
    {
        foreach (var pointer in pointers)
        {
            if (pointer)
            {
                pointer.Clear();
                UnityEngine.Object.Destroy(pointer.gameObject);
            }
        }
        pointers.Clear();
        lastHited = null;
        // While a pick is pending the editor stays registered, so that pick can still complete.
        if (picking == null)
            VisionEditor.Editor?.RemoveEditor(editor);
    }

    /// <summary>
    /// 下一次左键点到静态物体时, 把 binder 的点放到命中点加上 hitPointOffset, 并通知 changeCallback.
    /// </summary>
    public static void PickPosition(PointBinder binder)
    {
        picking = binder;
        VisionEditor.Editor?.AddEditor(editor);
    }

    public override void Run()
    {
        if (!UserInputUtility.GetDown(0))
            return;
        Ray ray = UserInputUtility.mainCameraToScreenPointRay;
        if (picking != null)
        {
            var binder = picking;
            // A click that hits no static object leaves picking set and is still consumed, so the
            // user can simply click again.
            if (VisionRaycastHelper.HittestStaticObjects(ray, out RaycastHit hit))
            {
                picking = null;
                binder.point = hit.point + binder.hitPointOffset;
                binder.changeCallback?.Invoke(binder.point);
                if (pointers.Count == 0)
                    VisionEditor.Editor?.RemoveEditor(editor);
            }
            return;
        }
        lastHited = HitPointer(ray);
        if (lastHited)
            lastHited.activeDragMove();
    }

    static PointerSelector HitPointer(Ray ray)
    {
        PointerSelector nearest = null;
        float distance = float.PositiveInfinity;
        foreach (var pointer in pointers)
        {
            if (!pointer)
                continue;
            foreach (var collider in pointer.GetComponentsInChildren<VisionRaycastComponent>())
            {
                // Keeps the pointer with the smallest hit distance across all its raycast
                // components; for example, hits at 5 and 3 select the pointer hit at 3.
                if (collider.IntersectRay(ray, out RaycastHit hit) && hit.distance < distance)
                {
                    distance = hit.distance;
                    nearest = pointer;
                }
            }
        }
        return nearest;
    }
}
