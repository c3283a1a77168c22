/*
 * Manages the subtitle list window: it redraws the item drawer on enable or through SetDirty, and
 * keeps the create-new button as the layout's last child. The static I, set in Start, lets other
 * code refresh or log without a reference; these static calls have no visible effect before Start
 * runs.
 */
using TalbevikCor.Unity;
using UnityEngine;
using UnityEngine.UI;

public partial class SubtitleEditorWindow : IVisionWindow {
    [SerializeField]
    HiePropertties_SubtitleDrawer itemDrawer;
    [SerializeField]
    Button CreateNewAtLast;
    [SerializeField]
    Button CreateBefore;
    [SerializeField]
    GridLayoutCustom layout;

    internal static SubtitleEditorWindow I;

    protected override void Start() {
        base.Start();
        Deactive();
        I = this;

        CreateBefore.gameObject.SetActive(false);
        CreateNewAtLast.gameObject.SetActive(true);

        CreateNewAtLast.onClick.AddListener(CreateAnNewSubtitle);

        Log.Log("");
    }

    private void LateUpdate() {
        // Re-applied every frame, so the button stays after items the drawer adds.
        CreateNewAtLast.transform.SetAsLastSibling();
    }

    private void CreateAnNewSubtitle() {
        Timeline_Subtitle.singleton.CreateSubtitleAtLast();
    }

    protected override void OnEnable() {
        base.OnEnable();
        refresh();
    }
    private void refresh() {
        itemDrawer.ReDraw();

        CreateNewAtLast.transform.SetAsLastSibling();

        layout.ForceUpdateImmediately();
    }
    internal static void SetDirty() {
        if (I) I.refresh();
    }

    /// <summary>
    /// Clears the log after delay 3; a timer from an earlier message can clear a newer one.
    /// </summary>
    internal static void Error(string v) {
        I?.Log?.LogError(v);
        CoroutineHelper.DoInLater(() => {
            I?.Log?.Log("");
        }, 3);
    }
    internal static void LogNormal(string v) {
        I?.Log?.Log(v);
        CoroutineHelper.DoInLater(() => {
            I?.Log?.Log("");
        } , 3);
    }

}
