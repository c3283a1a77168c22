/*
 * Logs to the error console when any of three serialized toggles is switched on, and logs the
 * editor's current runtime tool whenever the object is enabled. Init deactivates the object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class EditorHandleGUI : Common.MonoSingleton<EditorHandleGUI>
{
    [SerializeField]
    private Toggle handle;
    [SerializeField]
    private Toggle move;
    [SerializeField]
    private Toggle rotate;

    protected override void Init()
    {
        gameObject.SetActive(false);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Listeners are attached in Start, so toggles only log after this object has first run
        // while active.
        handle.onValueChanged.AddListener(handleToggleValueChanged);
        move.onValueChanged.AddListener(moveHandleValueChanged);
        rotate.onValueChanged.AddListener(rotateHandleValueChanged);
    }

    private void rotateHandleValueChanged(bool arg0)
    {
        // Only switching on is logged; switching off does nothing.
        if (arg0)
        {
            Debug.LogError("Rotate");
        }
    }

    private void moveHandleValueChanged(bool arg0)
    {
        if (arg0)
        {
            Debug.LogError("Rotate");
        }
    }

    private void handleToggleValueChanged(bool arg0)
    {
        if (arg0)
        {
            Debug.LogError("Rotate");
        }
    }

    private void OnEnable()
    {
        // Runs on every activation, so the logged tool matches the editor state at that moment.
        UpdateGUI();
    }

    void UpdateGUI()
    {
        var value = VAEditor.RuntimeEditor_BT.Tools.Current;
        switch (value)
        {
            case Battlehub.RTCommon.RuntimeTool.Move:
                break;
            case Battlehub.RTCommon.RuntimeTool.Rotate:
                break;
            case Battlehub.RTCommon.RuntimeTool.Scale:
                break;
            case Battlehub.RTCommon.RuntimeTool.View:
                break;
            case Battlehub.RTCommon.RuntimeTool.None:
                break;
            default:
                break;
        }
        // LogError makes the tool show as an error entry.
        Debug.LogError(value);
    }
}
