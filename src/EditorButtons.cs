/*
 * Binds five toolbar buttons to the static Editor operations and keeps their state in step every
 * frame. Start attaches the click listeners, Update polls Editor's CanUndo, CanRedo, CanCopy and
 * CanDelete to set each button's interactable flag and shows the back-to-home button only while
 * VAEditor.Actived is true, and OnDestroy detaches listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using Vision.MovieDirector;

public class EditorButtons : MonoBehaviour
{
    [SerializeField] Button backMain;
    [SerializeField] Button Undo;
    [SerializeField] Button Redo;
    [SerializeField] Button Copy;
    [SerializeField] Button Delete;

    /// <summary>
    /// SetBackHome works through this static field and returns without effect while it is null.
    /// </summary>
    static EditorButtons lastActived;
    void Start()
    {
        RegisterEvent();
    }

    void Update()
    {
        backMain.gameObject.SetActive(VAEditor.Actived);

        // Polled every frame rather than on change, so each button follows the editor state within
        // one frame.
        Undo.interactable = Editor.CanUndo();
        Redo.interactable = Editor.CanRedo();
        Copy.interactable = Editor.CanCopy();
        Delete.interactable = Editor.CanDelete();
    }

    private void OnDestroy()
    {
        UnRegisterEvent();
    }

    void RegisterEvent()
    {
        backMain.onClick.AddListener(EditorBackToHomePage);

        Undo.onClick.AddListener(EditorUndo);
        Redo.onClick.AddListener(EditorRedo);
        Copy.onClick.AddListener(EditorCopy);
        Delete.onClick.AddListener(EditorDelete);
    }

    void UnRegisterEvent()
    {
        Undo.onClick.RemoveListener(EditorUndo);
        Redo.onClick.RemoveListener(EditorRedo);
        Copy.onClick.RemoveListener(EditorCopy);
        Delete.onClick.RemoveListener(EditorDelete);
    }

    void EditorBackToHomePage()
    {
        // Leaves the editor by asking the app to load its home page.
        Editor.App.LoadHomePage();
    }

    private void EditorDelete()
    {
        Editor.Delete();
    }

    private void EditorCopy()
    {
        Editor.Copy();
    }

    private void EditorRedo()
    {
        Editor.Redo();
    }

    private void EditorUndo()
    {
        Editor.Undo();
    }

    internal static void SetBackHome(bool v)
    {
        if (lastActived==null)
        {
            return;
        }
        lastActived.backMain.gameObject.SetActive(v);
    }
}
