/*
 * A popup with four buttons that reorder the selected screen objects among their siblings: one
 * step up or down, or to the last or first slot, where "top" means a higher sibling index. The
 * selection comes from VAEditor2D.singleton, and HandleSelectionObjects dispatches it to a none,
 * single or multiple callback. Button interactability is refreshed through a dirty flag checked in
 * Update. Every refresh runs through SelectionHandle, which sets the flag again, so once any
 * button has been clicked the state is recomputed every frame.
 */
using System.Collections.Generic;
using TalbevikCor;
using UnityEngine;
using UnityEngine.UI;

public class PropertyPop_LayerControl : PropertyPop
{
    [SerializeField]
    private Button top;
    [SerializeField]
    private Button topMost;
    [SerializeField]
    private Button low;
    [SerializeField]
    private Button lowMost;

    private void Start()
    {
        RegisterEvent();
    }

    private void Update()
    {
        buttonStateDirtyCheck();
    }

    #region button state validation
    bool m_IsDirty;
    private void buttonStateDirtyCheck()
    {
        if (m_IsDirty)
        {
            m_IsDirty = false;
            UpdateButtonState();
        }
    }

    private void SetButtonStateDirty()
    {
        m_IsDirty = true;
    }

    private void SetButtonsEnable(bool value)
    {
        top.interactable = value;
        topMost.interactable = value;
        low.interactable = value;
        lowMost.interactable = value;
    }

    private void UpdateButtonState()
    {
        // All buttons start enabled. No selection disables all of them, and a single object loses
        // the down buttons at index 0 and the up buttons at the last index (e.g. index 2 of 3
        // children). A multi-selection leaves all four enabled.
        SetButtonsEnable(true);

        System.Action single_0 = () =>
        {
            SetButtonsEnable(false);
        };

        System.Action<SceneObjectScreen> single_1 = (obj) => {

            var sibling = obj.transform.GetSiblingIndex();
            if (sibling == 0)//is firstone
            {
                low.interactable = false;
                lowMost.interactable = false;
            }

            var curCArrent = obj.transform.parent.childCount;
            if (sibling == curCArrent - 1)
            {
                top.interactable = false;
                topMost.interactable = false;
            }

        };
 
        SelectionHandle(
            single_0,
            single_1,
            null
        );
    }


    private void SelectionHandle(System.Action doWhileNoneGos, System.Action<SceneObjectScreen> single, System.Action<SceneObjectScreen[]> multiple)
    {
        SetButtonStateDirty();
        HandleSelectionObjects(doWhileNoneGos, single, multiple);
    }

    /// <summary>
    /// 根据SceneObjectScreen[]拿到的结果进行分类处理
    /// </summary>
    /// <param name="single"></param>
    /// <param name="multiple"></param>
    /// <param name="varDoWhileNoneGos"></param>
    internal static void HandleSelectionObjects(System.Action doWhileNoneGos, System.Action<SceneObjectScreen> single, System.Action<SceneObjectScreen[]> multiple)
    {
        var editor2d = VAEditor2D.singleton;
        var gos = editor2d?.GetCurrentSelected();
        // A missing editor and a null or empty selection all run the none callback; any of the
        // callbacks may be null.
        if(gos == null || gos.Length == 0)
        {
            doWhileNoneGos?.Invoke();
            return;
        }
        if (gos.Length == 1)
        {
            SceneObjectScreen screenObj = gos[0];
            single?.Invoke(screenObj);
        }
        else
        {
            multiple?.Invoke(gos);
        }
    }
    #endregion
    private void RegisterEvent()
    {

        top.onClick.AddListener(MoveObjectToUpper);
        topMost.onClick.AddListener(MoveObjectToTopMost);
        low.onClick.AddListener(MoveObjectToLower);
        lowMost.onClick.AddListener(MoveObjectToLowMost);
    }

    #region ObjectSort
    private void moveSingleToTopOne(SceneObjectScreen obj)
    {
        var siblingIndex = obj.transform.GetSiblingIndex();
        obj.transform.SetSiblingIndex(siblingIndex + 1);
    }
    private void moveSingleToLowOne(SceneObjectScreen obj)
    {
        var siblingIndex = obj.transform.GetSiblingIndex();
        obj.transform.SetSiblingIndex(siblingIndex - 1);

    }
    private void moveSingleToTopMost(SceneObjectScreen obj)
    {
        obj.transform.SetAsLastSibling();
    }
    private void moveSingleToLowMost(SceneObjectScreen obj)
    {
        obj.transform.SetAsFirstSibling();
    }
    #endregion

    private void moveHandle(System.Action<SceneObjectScreen> handle, bool reverse = false)
    {
        SelectionHandle(
            () =>
            {
                TalbevikDebug.LogWarning("No screen object was selected.");
            },
            (obj) =>
            {
                // Each branch logs which case ran before moving.
                TalbevikDebug.LogWarning("single screen object was selected.");
                handle(obj);
            },
            (obj) =>
            {
                TalbevikDebug.LogWarning("multiple screen object was selected.");
                List<SceneObjectScreen> l = new List<SceneObjectScreen>(obj);
                // Sorted by sibling index, so when several objects move one step each move runs in
                // a fixed order; reverse means the moves run from the highest index down.
                l.Sort((a,b)=> (reverse?-1:1) * (a.transform.GetSiblingIndex().CompareTo(b.transform.GetSiblingIndex())));
                for (int i = 0; i < l.Count; i++)
                {
                    SceneObjectScreen item = l[i];
                    handle(item);
                }
            }
        );
    }

    private void MoveObjectToLowMost()
    {
        // Descending order keeps several selected objects in their relative order: with indices 2
        // and 3, the object at 3 goes first, then the one at 2 lands in front of it.
        moveHandle(moveSingleToLowMost, true);
    }

    private void MoveObjectToLower()
    {
        // Ascending order: with 2 and 3 selected, 2 moves to 1 and then 3 to 2, so neither passes
        // the other.
        moveHandle(moveSingleToLowOne, false);
    }

    private void MoveObjectToTopMost()
    {
        // Ascending order: 2 goes to the end first and 3 after it, so their order is kept at the
        // top.
        moveHandle(moveSingleToTopMost, false);
    }

    private void MoveObjectToUpper()
    {
        // Descending order: with 2 and 3 selected, 3 moves to 4 first, then 2 to 3. Ascending
        // would step 2 past 3 and then move that one back, leaving both where they were.
        moveHandle(moveSingleToTopOne, true);
    }
}
