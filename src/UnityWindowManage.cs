/*
 * Tracks which message boxes are shown and keeps its own GameObject active only while at least one
 * is. Boxes start hidden through AddMessageBox. Show and Hide add or remove a box from the active
 * list, set its visibility, and refresh this object's active state straight away.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityWindowManage:MonoBehaviour
{
    [Header("小弹窗收纳工具")]
    List<MessageBox> msgBoxs = new List<MessageBox>();
    List<UnityEngine.Object> actives = new List<UnityEngine.Object>();

    internal void AddMessageBox(MessageBox messageBox)
    {
        msgBoxs.Add(messageBox);
        messageBox.SetVisible(false);
    }

    private void LateUpdate()
    {
        UpdateGreyMaskState();
    }

    internal void Show(MessageBox messageBox)
    {
        // A box shown twice is listed once, so a single Hide removes it.
        if (!actives.Contains(messageBox))
        {
            actives.Add(messageBox);
        }
        messageBox.SetVisible(true);
        UpdateGreyMaskState();
    }

    private void UpdateGreyMaskState()
    {
        gameObject.SetActive(actives.Count > 0);
    }

    internal void Hide(MessageBox messageBox)
    {
        if (actives.Contains(messageBox))
        {
            actives.Remove(messageBox);
        }
        messageBox.SetVisible(false);
        UpdateGreyMaskState();
    }
}
