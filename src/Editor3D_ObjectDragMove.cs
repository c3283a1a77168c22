/*
 * Each Run call looks for a fresh left-button press while no drag is in progress. It then casts a
 * ray from the main camera through the pointer and starts a drag only when the current selection
 * is among the hits.
 */
using UnityEngine;

/// <summary>
/// 选中的物体可以用鼠标拖动: 左键按在当前选中的场景物体上时, 交给 VisionModelDragMove 跟着鼠标移动它,
/// 右键确认放下. 选中可拖动的物体时加入编辑器, 选中别的时移除.
/// </summary>
public class Editor3D_ObjectDragMove : editorbase
{
    /// <summary>
    /// This one shared instance is created when the type is first used.
    /// </summary>
    public static Editor3D_ObjectDragMove Editor { get; } = new Editor3D_ObjectDragMove();

    public Editor3D_ObjectDragMove()
    {
        EditorName = "拖动物体";
    }

    public override void Run()
    {
        if (VisionModelDragMove.Working || !UserInputUtility.GetDown(0))
            return;
        var selected = VAEditor.RuntimeEditor_BT.Selection.activeGameObject;
        if (!selected)
            return;
        var hits = VisionRaycastHelper.CastAll(UserInputUtility.mainCameraToScreenPointRay);
        VisionRaycastHelper.OptimizeList(hits);
        // 只拖选中的那个; 按在别的物体上是换选中, 不在这里处理.
        var hit = hits.Find(h => h.item != null && h.item.gameObject == selected);
        // A null item means the selected object was not under the pointer, so no drag starts.
        if (hit.item != null)
            VisionModelDragMove.EnableReplace(hit.item);
    }
}
