/*
 * TakeSnapshotWithTag logs a RectTransform's name, anchored position, size delta, anchors and
 * pivot, prefixed by the tag in brackets. A null or destroyed rect logs nothing.
 */
using UnityEngine;

/// <summary>
/// 界面布局的调试记录：在改动一个界面之前，把它当时的布局连同说明（tag）写进编辑器日志。
/// </summary>
public static class RectTransformSnapshotExtensions
{
    public static void TakeSnapshotWithTag(this RectTransform rect, string tag)
    {
        if (!rect)
        {
            return;
        }
        TalbevikDebug.LogEditor(string.Format("[{0}] {1}: anchoredPosition {2}, sizeDelta {3}, anchors {4}-{5}, pivot {6}",
            tag, rect.name, rect.anchoredPosition, rect.sizeDelta, rect.anchorMin, rect.anchorMax, rect.pivot));
    }
}
