/*
 * Shows a searchable window for picking assets of type T, drawing each shown item with a pooled
 * drawer object kept in ds. UpdateSource, search field events and OnEnable only set a dirty flag,
 * and Update calls RedrawPanel whenever that flag is set. RedrawPanel filters and ranks the items
 * by keyword, recycles drawers whose item is no longer shown, gets drawers for newly shown items,
 * then orders them to match the ranking. Select keeps at most one drawer marked as selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class IAssetPickWindow<T> : RectMonoBehaviour where T : VisionAsset {
    [Header("Vision Asset Part")]
    [SerializeField] private VisionSearchField SearchField;

    [SerializeField] private Button submitButton;
    [SerializeField] private Button CancelButton;

    [SerializeField] private Scrollbar contentScrollBar;

    protected DataStruct ds = new DataStruct();
    private List<T> Items = new List<T>();
    private bool isSourceItemChanged;

    private IAssetsDrawer<T> LastSelect;

    protected override void Start() {
        SearchField.OnKeyWordChanged.AddListener(keywordChanged);
        SearchField.OnKeywordSubmit.AddListener(keywordSubmit);

        submitButton.onClick.AddListener(onSubmitButtonClicked);
        CancelButton.onClick.AddListener(cancelButtonClicked);

        contentScrollBar.onValueChanged.AddListener(onScrollValueChanged);

        // The window starts hidden after its listeners are wired, so OnEnable clears the search
        // and marks a redraw on each later ShowWindow.
        CloseWindow();
    }

    protected override void OnEnable() {
        SearchField.Clear();
        isSourceItemChanged = true;
    }

    protected virtual void Update() {
        if (isSourceItemChanged) RedrawPanel();
    }

    public void CloseWindow() => gameObject.SetActive(false);
    public void ShowWindow() => gameObject.SetActive(true);

    protected virtual void cancelButtonClicked() {
        CloseWindow();
    }

    protected virtual void onScrollValueChanged(float arg0) {
    }

    protected virtual void onSubmitButtonClicked() {
        CloseWindow();
    }

    protected virtual void keywordSubmit(string arg0) {
        isSourceItemChanged = true;
    }

    protected virtual void keywordChanged(string arg0) {
        isSourceItemChanged = true;
    }

    private void RedrawPanel() {
        var needsToDraw = GetNeedsToDrawList();

        //already draw in screen but it's not going to be display
        var needsToRemove = ds.alreadyDisplay.FindAll(obj => !needsToDraw.Contains(obj.ActiveSource));
        // Removal runs before the add step so that recycled drawers are already pushed onto
        // ds.freeToUse and can be handed out again by GetPrefabInstance.
        foreach (var remove in needsToRemove) {
            remove.Recycle();
            ds.alreadyDisplay.Remove(remove);
            ds.freeToUse.Push(remove);
        }

        var alreadyDraw = ds.alreadyDisplay.ConvertAll(ob => ob.ActiveSource);

        //start draw
        var needsToAddDraw = needsToDraw.FindAll(obj => !alreadyDraw.Contains(obj));

        foreach (var need2Add in needsToAddDraw) GetPrefabInstance().SetContent(need2Add);

        //Display Order
        foreach (var item in needsToDraw) {
            var target = ds.alreadyDisplay.Find(tar => tar.ActiveSource == item);
            target.transform.SetAsLastSibling();
        }


        foreach (var target in ds.alreadyDisplay) target.Refresh();


        UpdateScrollArea();
    }

    protected virtual void UpdateScrollArea() {
        contentScrollBar.gameObject.SetActive(false);
    }

    private List<T> GetNeedsToDrawList() {
        var keyword = SearchField.Keyword;
        // An empty keyword returns the Items list itself, so every item shows in source order.
        if (string.IsNullOrEmpty(keyword)) return Items;

        var needsToDraw = Items.ConvertAll(_in => new KeyworkMatchResult<T>(i => i.Name, _in));
        // For example, "iron, sword" splits into ["iron", "sword"]; a name "iron sword" scores 2,
        // "sword" scores 1 and "shield" scores 0 and is removed. Contains is case-sensitive.
        var kws = keyword.Split(new[] {' ', ','}, StringSplitOptions.RemoveEmptyEntries);

        foreach (var need in needsToDraw) need.Match(kws);
        needsToDraw.RemoveAll(obj => obj.level < 1);
        needsToDraw.Sort(sortKeyworkMatchResult);

        return needsToDraw.ConvertAll(res => res.value);
    }

    /// <summary>
    /// Comparing y against x sorts by descending match count. List.Sort is not stable, so names
    /// with equal counts may change order.
    /// </summary>
    private int sortKeyworkMatchResult(KeyworkMatchResult<T> x, KeyworkMatchResult<T> y) =>
        y.level.CompareTo(x.level);

    protected virtual IAssetsDrawer<T> GetPrefabInstance() {
        var target = ds.GetT();
        ds.alreadyDisplay.Add(target);
        target.SetParent(this);

        target.Prepare();
        return target;
    }

    public void UpdateSource(ICollection<T> items) {
        Items.Clear();
        Items.AddRange(items);
        isSourceItemChanged = true;
    }

    /// <summary>
    /// Selecting the current drawer again changes nothing; otherwise the previous drawer is
    /// unmarked before the new one is marked.
    /// </summary>
    internal void Select(IAssetsDrawer<T> assetsDrawer) {
        if (LastSelect != null) {
            if (LastSelect == assetsDrawer) return;
            LastSelect.MarkSelect(false);
        }

        LastSelect = assetsDrawer;
        LastSelect.MarkSelect(true);
    }

    private class KeyworkMatchResult<Tvalue> {
        public int level;
        private readonly Func<Tvalue, string> getter;
        public Tvalue value;

        public KeyworkMatchResult(Func<Tvalue, string> gets, Tvalue val) {
            value = val;
            getter = gets;
        }

        public void Match(params string[] kws) {
            // The count is reset first, so calling Match again does not add to an earlier score.
            level = 0;

            if (kws == null || kws.Length == 0) return;

            var str = getter(value);

            for (int i = 0; i < kws.Length; i++)
                if (str.Contains(kws[i])) level++;
        }
    }


    protected class DataStruct : UIPanelDataStruct<IAssetsDrawer<T>> { }
}
