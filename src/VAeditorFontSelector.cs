/*
 * A font picker popup. Start wires the close buttons, registers the instance, starts the list
 * builder on CoroutineHelper and hides the picker. The builder waits for VAeditorFontEnumerator to
 * finish, builds one hidden template item (an Image, a Button and a stretched TMP label), then
 * clones it for every system preview and then every local preview. SetOn stores a callback and
 * shows the picker. Picking an item, or calling SelectFont, passes the chosen UnityFontInfo to
 * that callback and hides the picker. Hiding also clears the callback, so it fires at most once
 * per opening.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalbevikCor.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VAeditorFontSelector : MonoBehaviour
{
    public static VAeditorFontSelector instance { get; private set; }

    [SerializeField] private GridLayoutGroup layout;

    private List<_Font_Preview> fontObjects = new List<_Font_Preview>();
    /// <summary>
    /// Assigned by SetOn and cleared by SetOff.
    /// </summary>
    private Action<UnityFontInfo> callback;
    [SerializeField]
    private Button closeMask,CloseButton;

    [SerializeField] private AutoSizePanel panel;

    void Start()
    {
        // closeMask is required here; CloseButton is optional and wired only if assigned.
        closeMask.onClick.AddListener(SetOff);
        if (CloseButton)
        {
            CloseButton.onClick.AddListener(SetOff);
        }
        instance = this;
        // The list is built on the helper's host, which stays active while the picker is hidden.
        CoroutineHelper.PushCoroutine(AsyncCreateFontPreviewItems());
        SetOff();
    }
    private void OnDestroy()
    {
        instance = null;
    }




    private IEnumerator AsyncCreateFontPreviewItems()
    {
        // Progress messages go to task.Log, and isDone is set once the list is built.
        EditorInitTask task = new EditorInitTask();
        task.Log = "准备开始加载预设字体";


        //等待字体加载完成
        while (!VAeditorFontEnumerator.instance.InstanceInitFinished)
        {
            // Waits one frame at a time until the enumerator's flag is set. This dereferences
            // VAeditorFontEnumerator.instance, so that component must have started first.
            yield return new WaitForEndOfFrame();
        }

        //new obj
        GameObject prefabObj = new GameObject();
        prefabObj.name = "prefab";
        prefabObj.transform.SetParent(layout.transform);
        // The template sits under layout but inactive, so it is not drawn and the grid, which
        // ignores inactive children, gives it no cell.
        prefabObj.gameObject.SetActive(false);

        _Font_Preview prefab = prefabObj.AddComponent<_Font_Preview>();

        //Rect
        if (!prefabObj.GetComponent<RectTransform>())
            prefabObj.AddComponent<RectTransform>();


        //raycast
        prefabObj.AddComponent<Image>();


        //text
        var txtComponent = new GameObject("txtComponent").AddComponent<TextMeshProUGUI>();
        txtComponent.transform.SetParent(prefabObj.transform);
        var trans = txtComponent.rectTransform;
        // Anchors from 0 to 1 with zero offsets stretch the label to fill the item.
        trans.anchorMin = Vector2.zero;
        trans.anchorMax = Vector2.one;
        trans.offsetMin = trans.offsetMax = Vector2.zero;


        txtComponent.enableAutoSizing = true;
        txtComponent.alignment = TextAlignmentOptions.Center;
        prefab.txtComponent = txtComponent;

        prefab.button = prefabObj.AddComponent<Button>();



        List<TMProPreviewFontInfo> systems = VAeditorFontEnumerator.instance.SystemPreviews;
        List<TMProPreviewFontInfo> locals = VAeditorFontEnumerator.instance.LocalPreviews;


        int current = 0;

        // total is a float, so current / total is float division: the 3rd of 12 fonts reports 3 /
        // 12 * 100 = 25.00%. With no fonts the loops never divide.
        float total = systems.Count + locals.Count;

        for (int i = 0; i < systems.Count; i++)
        {
            var item = systems[i];
            InstantiateAnFontPreview(prefab, item);

            current++;
            task.Log = "字体" + item.info.DisplayName + "加载生成, " + (current / total * 100).ToString("F") + "%";
        }

        for (int i = 0; i < locals.Count; i++)
        {
            var item = locals[i];
            InstantiateAnFontPreview(prefab, item);

            current++;
            task.Log = "字体" + item.info.DisplayName + "加载生成, " + (current / total * 100).ToString("F") + "%";
        }
        yield return new WaitForEndOfFrame();


        // Hiding here also clears callback, so a picker opened during loading closes without a
        // selection.
        SetOff();
        task.Log = "本地自己列表加载完成 100%";
        task.isDone = true;
    }

    /// <summary>
    /// Used as the selected color in GetPrefabStyle for every item built.
    /// </summary>
    public Color baseColor = new Color(0, 122f / 255f, 204f / 255f);

    void InstantiateAnFontPreview(_Font_Preview prefab, TMProPreviewFontInfo fpv)
    {
        // Each clone must be activated because the template is inactive.
        var item = Instantiate(prefab, layout.transform);
        item.gameObject.SetActive(true);
        item.txtComponent.font = fpv.preview_font;
        // Fonts with CN_Support get a leading marker in the label, and the object name ends in a
        // matching suffix that isMatch searches.
        item.txtComponent.text = (fpv.info.CN_Support ? "中" : "") + fpv.info.DisplayName;
        item.name = fpv.info.DisplayName +"_"+ (fpv.info.CN_Support ? "中" : "en");
        // The label ignores raycasts, so clicks land on the item's Image, while the Button tints
        // the label as its target graphic.
        item.txtComponent.raycastTarget = false;

        item.Info = fpv.info;

        item.button.targetGraphic = item.txtComponent;
        item.button.colors = GetPrefabStyle();

        // The handler captures this item and reports its Info to whatever callback is current at
        // click time.
        item.button.onClick.AddListener(() =>
        {
            if (callback != null)
                callback.Invoke(item.Info);
            SetOff();
        });

        fontObjects.Add(item);
    }


    /// <summary>
    /// Replaces any earlier callback before showing the picker.
    /// </summary>
    internal void SetOn(Action<UnityFontInfo> callback)
    {
        this.callback = callback;
        gameObject.SetActive(true);
    }
    private void SetOff()
    {
        gameObject.SetActive(false);
        callback = null;
    }

    /// <summary>
    /// Static entry point for other components to report a chosen font. It does nothing when no
    /// picker exists.
    /// </summary>
    public static void SelectFont(UnityFontInfo selected)
    {
        if (instance)
        {
            if (instance.callback != null)
                instance.callback.Invoke(selected);
            instance.SetOff();
        }
    }

    private class _Font_Preview:RectMonoBehaviour
    {
        public TextMeshProUGUI txtComponent;
        public Button button;

        internal UnityFontInfo Info;

        internal int total;

        /// <summary>
        /// Counts how many filters occur in the object name and stores the count in total. For the
        /// name Arial_en and the filters "Ar", "en" and "x", the result is 2.
        /// </summary>
        internal int isMatch(string[] filters)
        {
            this.total = 0;
            foreach (var item in filters)
            {
                if (this.name.Contains(item))
                {
                    total++;
                }
            }
            return total;
        }
        internal bool isMatch(string filter)
        {
            return name.Contains(filter);
        }
    }

    private ColorBlock GetPrefabStyle()
    {
        return new ColorBlock()
        {
            normalColor = new Color(0x55 / 255f, 0x55 / 255f, 0x55 / 255f),
            disabledColor = Color.grey,
            pressedColor = new Color(0f, 0.4f, 0.8f),
            highlightedColor = new Color(0xf0 / 255f, 0x52 / 255f, 0),
            selectedColor = baseColor,
            fadeDuration = .1f,
            colorMultiplier = 1
        };
    }

    /// <summary>
    /// Called by child clips when they are disabled; it marks the panel for a layout refresh if one
    /// is assigned.
    /// </summary>
    internal void ChildDisabled()
    {
        panel?.SetDirty();
    }
}
