/*
 * Draws a numbered flag over each timeline camera model in the 2D editor view, keeping one pooled
 * label per model. Each FixedUpdate either refreshes every flag or, when the 2D editor is off,
 * playback runs or drawing is disabled, returns all labels and empties the model-to-label map. A
 * refresh first gives new models a label, then each label projects its model to the screen, shifts
 * the point onto the editable area and hides itself when behind the camera or outside that area.
 * Clicking a flag selects its camera and lets Escape release it.
 */
using TalbevikCor.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using static VAEditor;

public partial class SingleInstance2DCameraFlagIndexDrawer : MonoBehaviour
{
    [Serializable]
    class DataStruct : UIPanelDataStruct<FlagBinder>
    {
    }
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it is null before this drawer starts and after it
    /// is destroyed.
    /// </summary>
    internal static SingleInstance2DCameraFlagIndexDrawer Singleton;
    [SerializeField] RectTransform prefabTrans;
    [SerializeField] DataStruct ds = new DataStruct();
    /// <summary>
    /// Holds one label per camera model; a model already in the map gets no second label during
    /// refresh.
    /// </summary>
    Dictionary<Timeline_CameraFlagVisibleModel, FlagBinder> map = new Dictionary<Timeline_CameraFlagVisibleModel, FlagBinder>();
    internal partial class FlagBinder : RectMonoBehaviour, IPointerClickHandler
    {
        static RectTransform editableRect;
        static float                       L { get => Global.Param.Get<float>("left_panel_width"); }
        static float                       R { get => Global.Param.Get<float>("right_panel_width"); }
        static float                       B { get => Global.Param.Get<float>("bottom_panel_height"); }
        static float                       T { get => Global.Param.Get<float>("top_panel_height"); }
        static float l, r, b, t;
        /// <summary>
        /// Half of the width and height left between the panels, e.g. a 1920 screen with 300 left
        /// and 200 right panels gives spl = (1920 - 300 - 200) / 2 = 710.
        /// </summary>
        static float spl, spt;
        internal static void BindScEvents()
        {
            var scTool = GameObject.FindObjectOfType<SceneMainRectToCamera>();
            scTool.OnResolutionChanged.AddListener(resChanged);
            // Fills the cached values at once instead of waiting for the first resolution change.
            resChanged(0, 0);
        }
        /// <summary>
        /// The width and height arguments are ignored; every value is read again from Screen and
        /// the parameter store.
        /// </summary>
        private static void resChanged(int w, int h)
        {
            l = L;
            r = R;
            b = B;
            t = T;
            spl = (Screen.width - l - r) / 2;
            spt = (Screen.height - b - t) / 2;

            editableRect = Global.Param.Get<RectTransform>("layout_rect_in");
            containerSize = editableRect.rect.size;
            containerSizeHalf = containerSize / 2;
        }
        static Vector2 containerSize;
        static Vector2 containerSizeHalf;
        public Timeline_CameraFlagVisibleModel Target { get; private set; }
        [SerializeField]public Text fieldTex;
    }

    private void Start()
    {
        Singleton = this;
        createPrefab();
        // Delayed so the resolution source and panel parameters exist first; until it runs, l, spl
        // and the container size stay zero. Skipped when this drawer's scene was left before then.
        CoroutineHelper.DoInLater(() => { if (this) FlagBinder.BindScEvents(); }, 2.5f);
    }
    private void OnDestroy()
    {
        Singleton = null;
        map.Clear();
        ds.ClearAlreadyDisplay();
    }
    void FixedUpdate()
    {
        // If any condition fails, the displayed list and the map are emptied, so the next refresh
        // builds a fresh label for every model.
        if (VAEditor2D.Activated && !Player.isPlaying && DrawVisibleCameraItems)
            refresh();
        else
        {
            ds.ClearAlreadyDisplay();
            map.Clear();
        }
    }
    static internal bool DrawVisibleCameraItems = true;
    private void refresh()
    {
        List<Timeline_CameraFlagVisibleModel> cams = Timeline_Camera.CamModels;
        RunClear(cams);
        foreach (Timeline_CameraFlagVisibleModel item in cams)
        {
            if (!map.ContainsKey(item))
            {
                // The label comes from the pool and is activated and bound before it goes into the
                // map.
                var flagItem = ds.GetT();
                ds.alreadyDisplay.Add(flagItem);
                flagItem.Prepare();
                flagItem.SetRefer(item);
                map.Add(item, flagItem);
            }
        }
        foreach (var item in ds.alreadyDisplay)
        {
            item.Refresh();
        }
    }
    internal void Delete(Timeline_CameraFlagVisibleModel cam)
    {
        // Recycling deactivates the label and moves it from the displayed list onto the free stack
        // for later reuse.
        if (map.ContainsKey(cam))
        {
            var t = map[cam];
            t.Recycle();
            ds.alreadyDisplay.Remove(t);
            ds.freeToUse.Push(t);
        }
    }
    private void RunClear(List<Timeline_CameraFlagVisibleModel> flags)
    {
    }
    void createPrefab()
    {
        // The true argument lets the search find a Text on an inactive child.
        var texRes = prefabTrans.GetComponentInChildren<Text>(true);
        ds.prefab                                               = prefabTrans.gameObject.AddComponent<FlagBinder>();
        ds.prefab.fieldTex                                      = texRes;
        // The template stays inactive so it never shows as a flag itself.
        ds.prefab.gameObject.SetActive(false);
    }
}
partial class SingleInstance2DCameraFlagIndexDrawer
{
    partial class FlagBinder : IRecyclable
    {
        public void Prepare()
        {
            gameObject.SetActive(true);
        }

        public void Recycle()
        {
            base.gameObject.SetActive(false);
        }
        internal void Refresh()
        {
            // Labels count from 1: the first camera in the timeline shows "1".
            fieldTex.text = (Timeline_Camera.IndexOf(Target.Source) + 1).ToString();
            var ep = Camera.main.WorldToScreenPoint(Target.transform.position);
            // The z of a WorldToScreenPoint result is the depth in front of the camera; at 0.01 or
            // less the model is at or behind it, so the flag is hidden.
            gameObject.SetActive(ep.z > 0.01f);
            if (gameObject.activeInHierarchy)
            {
                Rect.anchoredPosition = GetRelativePosition(ep);
                gameObject.SetActive(!objectOutsideFrame(Rect.anchoredPosition));
            }
        }
        /// <summary>
        /// Edges count as inside: with an 800 by 600 container, x = 400 is kept and x = 400.5 is
        /// outside.
        /// </summary>
        internal static bool objectOutsideFrame(Vector2 anchoredPosition)
        {
            if (anchoredPosition.x < -containerSizeHalf.x)
                return true;
            if (anchoredPosition.x > containerSizeHalf.x)
                return true;
            if (anchoredPosition.y < -containerSizeHalf.y)
                return true;
            if (anchoredPosition.y > containerSizeHalf.y)
                return true;
            return false;
        }

        internal static Vector2 GetRelativePosition(Vector2 p)
        {
            // Moves the origin to the middle of the area between the panels; with l = 300 and spl
            // = 710, screen x 1020 becomes 10.
            return new Vector2(p.x - l - spl, p.y - b - spt);
        }

        internal void SetRefer(Timeline_CameraFlagVisibleModel target)
        {
            Target = target;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Timeline_Camera.SelectModule(Target);
            listenRT = true;
        }
        bool listenRT = false;
        private void Update()
        {
            if (listenRT)
            {
                // Watching ends by itself once the runtime editor selects anything other than this
                // camera's object.
                listenRT = RuntimeEditor_BT.Selection.activeGameObject == Target.gameObject;
                if (UserInputUtility.GetDown(KeyCode.Escape))
                {
                    Target.Flush();
                    RuntimeEditor_BT.Selection.activeGameObject = null;
                    listenRT = false;
                }
            }
        }
    }
}
