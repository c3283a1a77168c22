/*
 * Floating popup for canvas layer objects. Start wires the edit, lock and delete buttons, hides
 * copy and flip, and fixes the panel size. Show refreshes the button states from the target's lock
 * flag before showing, and toggling the lock refreshes them again.
 */
using UnityEngine;
using UnityEngine.UI;

public class FloatingPanelVisionCanvasLayerOption : FloatingMenuPopupVision<CanvasLayerBehaviour>
{
    private static FloatingPanelVisionCanvasLayerOption Instance = instance as FloatingPanelVisionCanvasLayerOption;
    [SerializeField] private Button editcanvas, flip, copy, lockObj, delete;
    protected override Vector2 offset { get; } = new Vector2(200, 75);
    protected ICanvasLayer reference => activeObject.Source;
    protected override void Start()
    {
        base.Start();
        editcanvas?.onClick.AddListener(tryEnableCanvasEditor);
        copy.gameObject.SetActive(false);
        flip.gameObject.SetActive(false);

        lockObj.onClick.AddListener(tryLockObject);
        delete.onClick.AddListener(tryDeleteObject);
        ReComputeSize();
    }

    public override void Show()
    {
        UpdateFunctionStates();
        base.Show();
    }
    private void UpdateFunctionStates()
    {
        // Locking disables editing and deleting, and the lock button's label switches to the
        // unlock text while the target is locked.
        bool locked = activeObject.Locked;
        editcanvas.interactable = !locked;
        delete.interactable = !locked;

        var txt = lockObj.GetComponentInChildren<Text>();
        if (txt)
        {
            txt.text = locked ? "解锁" : "锁定";
        }
    }

    private void tryDeleteObject()
    {
        VAEditor.Editor.SendDeleteCmd();
    }
    private void tryLockObject()
    {
        // Flips the target's Locked flag, then re-reads it so the buttons and label match.
        activeObject.Locked = !activeObject.Locked;
        UpdateFunctionStates();
    }
    private void tryCopyOjbect()
    {
        VAEditor.Editor.SendCopyCmd();
    }
    private void tryFlipObject()
    {
        var tns = activeObject.transform;
        var sc = tns.localScale;
        sc.y *= -1f;
        tns.localScale = sc;
    }

    /// <summary>
    /// Opens the canvas layer editor on the target's Source layer.
    /// </summary>
    private void tryEnableCanvasEditor()
    {
        CanvasLayerEditor.Instance.Active(reference);
    }

    private void ReComputeSize()
    {
        // Fixed size for three buttons: width 67 * 3 + 25 = 226 and height 27 + 18 = 45.
        var per = 67;
        var height = 27;
        const int btnCount = 3;
        const int paddingWidth = 25;
        const int paddingHeight = 18;
        float width = per * btnCount + paddingWidth;
        float heightDelta = height + paddingHeight;
        Rect.sizeDelta = new Vector2(width, heightDelta);
    }
}
