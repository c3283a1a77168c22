/*
 * Modal window that lists a character's motions as toggle entries and lets the user filter them by
 * keyword and by group. The selected motion is played on a preview object, and OK passes that
 * motion to a callback or adds it to the character. RenewAnimate fills the list from the
 * character's Motions, builds one group toggle per distinct name prefix plus an "all" toggle, and
 * starts the preview. Filter changes only set flags, and Update applies them in one pass over
 * ds.alreadyDisplay before re-measuring the scroll range. Scrolling shifts the grid's top padding,
 * and offset and Scrollable link the scrollbar to the mouse wheel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Debug = UnityEngine.Debug;

[AddComponentMenu("魅演3D/动画大师/角色动画窗口")]
public class CharacterAnimationsWindow : IVisionWindow
{
    [SerializeField]
    Button Close;
    [SerializeField]
    Button Cancel;
    [SerializeField]
    Button Ok;
    /// <summary>
    /// Character whose motions are listed; set in setOn, and Ev_Close adds the chosen motion to it
    /// when no callback was given.
    /// </summary>
    CharacterBehaviour Data;

    [SerializeField]
    private DataStruct ds;
    [SerializeField]
    RawImage preview;

    GameObject previewRoot;

    /// <summary>
    /// Set in Start and cleared in OnDestroy.
    /// </summary>
    internal static CharacterAnimationsWindow singleton;
    [SerializeField]
    VisionSearchField searchField;

    [SerializeField]
    Scrollbar Scroll;

    [SerializeField]
    GridLayoutGroup Layout;

    /// <summary>
    /// Layout units of offset per unit of mouse-wheel input.
    /// </summary>
    [SerializeField]
    float Speed = 10;

    [SerializeField]
    Toggle groupFilterPrefab;
    private List<Toggle> groups = new List<Toggle>();
    /// <summary>
    /// One entry per listed motion, in the same sorted order, rebuilt by RedrawList.
    /// </summary>
    private List<chilInfo> childrenInfo=new List<chilInfo>();
    /// <summary>
    /// 是否hover在容器上
    /// </summary>
    public bool ScrollRangeHover
    {
        get;
        private set;
    }

    public Action<string> CallBack { get; private set; }


    protected override void Start()
    {
        base.Start();
        // The template stays hidden; only its clones are shown.
        groupFilterPrefab.gameObject.SetActive(false);
        VAEditor.Editor.RegisterFrontItem(this);
        ds.prefab.gameObject.SetActive(false);
        searchField.OnKeyWordChanged.AddListener(applyFilters);
        Init();
        singleton = this;

        // Hides the window without invoking a callback or adding a motion, so it stays closed
        // until RenewAnimate opens it.
        Ev_Close(false);
    }
    private bool isKeywordFilterChanged;
    private void applyFilters(string arg0)
    {
        isKeywordFilterChanged = true;
    }

    /// <summary>
    /// Scroll distance in layout units, kept equal to the scrollbar value times Scrollable.
    /// </summary>
    float offset;
    int Scrollable;
    /// <summary>
    /// Last motion played by ActAnimate; Ev_Close(true) reports this value.
    /// </summary>
    string activeMotion;
    private void Update()
    {
        if (ScrollRangeHover)
        {
            // Example: offset 100, wheel 1, Speed 10 gives 90; with Scrollable 200 the value
            // becomes 0.45, and ScrollValueChanged sets offset back to 0.45 × 200 = 90 and moves
            // the grid.
            float final = offset - UserInputUtility.GetMouseWheel() * Speed;
            // Scrollable is zero before the first list measure, and dividing by it would give an
            // infinite or NaN value; it is negative when there is nothing to scroll.
            if (Scrollable > 0)
                Scroll.value = Mathf.Clamp01(final / Scrollable);
        }

        if (isGroupChanged)
        {
            // A group change is folded into the keyword pass so that both filters are applied
            // together.
            isKeywordFilterChanged = true;
            isGroupChanged = false;
        }

        if (isKeywordFilterChanged)
        {
            // The "all" toggle is named "", and no toggle being on gives null; MatchKeyword treats
            // both as no group filter.
            string activeGroup = GetActiveToggleName();
            string keyword = searchField.Keyword;
            isKeywordFilterChanged = false;
            foreach (var anims in ds.alreadyDisplay)
            {
                anims.MatchKeyword(keyword, activeGroup);
            }
            // The content height is measured again after the visibility changes, and the list is
            // reset to the top.
            UpdateAnimationsViewInfo();
            Scroll.value = 0;
        }
    }



    private void OnDestroy()
    {
       singleton = null;
    }




    bool isInit;

    public void Init()
    {
        // Prevents the button listeners from being added twice if Init is called again after
        // Start.
        if (isInit)
            return;
        isInit = true;
        Scroll.onValueChanged.AddListener(ScrollValueChanged);
        Close.onClick.AddListener(() => Ev_Close(false));
        Cancel.onClick.AddListener(() => Ev_Close(false));
        Ok.onClick.AddListener(() => Ev_Close(true));
    }

    string GetActiveToggleName()
    {

        // Looks through the active toggles under the template's parent, where InstantiateGroup
        // places the group toggles; the first toggle that is on wins.
        var tOn = groupFilterPrefab.transform.parent.GetComponentsInChildren<Toggle>(false)
            .Where(toggle => toggle.isOn)
            .FirstOrDefault();

        return tOn?.name;
    }

    void ScrollValueChanged(float arg0)
    {
        offset = arg0 * Scrollable;
        UpdateLayout();
    }

    public void Ev_MouseHoverStateChange(bool v)
    {
        ScrollRangeHover = v;
    }

    /// <summary>
    /// A negative top padding shifts the grid upward, e.g. offset 90 gives top -90. Assigning the
    /// padding back and marking the rebuild makes the grid recompute its positions.
    /// </summary>
    void UpdateLayout()
    {
        RectOffset r = Layout.padding;
        r.top = -(int)offset;
        Layout.padding = r;
        UnityEngine.UI.LayoutRebuilder.MarkLayoutForRebuild(Layout.transform as RectTransform);
    }

    internal void ActAnimate(string anim)
    {
        // Without a preview object nothing plays, and activeMotion keeps its previous value.
        if (previewRoot)
        {


            previewRoot.GetComponent<CharacterBehaviour>().PlayState(anim);
            activeMotion = anim;

        }
    }
    /// <summary>
    /// 为了设置vrm动画大师从该窗口关闭而不是触发角色对应的object的动作
    /// </summary>
    private System.Action ondisableCallback;
    protected override void OnDisable()
    {
        base.OnDisable();
        // The close callback runs once; clearing it keeps later disables from repeating it.
        ondisableCallback?.Invoke();
        ondisableCallback = null;
    }

    internal void RenewAnimate(CharacterBehaviour role, System.Action onclose, System.Action<string> callback = null)
    {
        // Stores the close callback, then opens with the default first motion.
        ondisableCallback = onclose;
        RenewAnimate(role, callback, "");
    }

    internal void RenewAnimate(CharacterBehaviour role, System.Action<string> callback = null, string activeMotion = "")
    {
        setOn(role, callback, activeMotion);
    }
    void setOn(CharacterBehaviour role, Action<string> callback, string motion)
    {
        // An empty motion falls back to the first entry of role.Motions in its unsorted order, so
        // the role needs at least one motion.
        if (string.IsNullOrEmpty(motion))
            motion = role.Motions[0];

        this.CallBack = callback;

        searchField.Clear();
        gameObject.SetActive(true);
        this.Data = role;
        RedrawPanel();


        var rt = FindObjectOfType<VisionRuntimePreview>();
        // Requests a 300 × 420 preview texture; previewRoot is filled before ActAnimate uses it
        // below.
        preview.texture = rt.SetOn(Data.gameObject, 300, 420, ref previewRoot);

        ActAnimate(motion);
    }

    void RedrawPanel()
    {
        RedrawPreview();
        RedrawList();
    }

    void RedrawList()
    {
        ds.ClearAlreadyDisplay();
        childrenInfo.Clear();
        // The list is a copy, so sorting it leaves Data.Motions in its original order.
        List<string> motions = new List<string>(Data.Motions);
        motions.Sort();
        for (int i = 0; i < motions.Count; i++)
        {
            // Each entry is taken from ds, activated and recorded in alreadyDisplay, so both the
            // filter pass and the next ClearAlreadyDisplay reach it.
            CharacterAnimationsWindow_AnimateLi sl = ds.GetT();
            sl.Prepare();
            ds.alreadyDisplay.Add(sl);
            string anim = motions[i];
            sl.SetAnimate(this, anim);
            // Keeps the order on screen the same as the sorted order.
            sl.transform.SetAsLastSibling();

            var childInfo = CreateChildInfo(anim);
            childrenInfo.Add(childInfo);
            // Replaces the text set by SetAnimate with the translated split name.
            sl.SetInfo(childInfo);
        }


        //创建分组Toggle
        UpdateGroupInfo();


        UpdateAnimationsViewInfo();


    }

    /// <summary>
    /// Replaces the group toggles: the "all" toggle comes first, then one toggle per distinct group
    /// in order of first appearance. For example, "dance-a-1", "dance-c-3", "idle-b-2" give all,
    /// dance, idle.
    /// </summary>
    private void UpdateGroupInfo()
    {
        var groupsRawArray = CollectAllGroups(childrenInfo.ToArray());
        
        //cache the toggle buttons wich waiting for destroy
        var groupHeisenbergList = new List<Toggle>(groups);

        //empty the groups which stored Toggleobjects
        groups.Clear();


        //destroy the toggle buttons
        foreach (var toggle in groupHeisenbergList)
        {
            Destroy(toggle.gameObject);
        }


        //create the '全部' group button
        var allGroupToggle = InstantiateGroup("全部");
        // This empty name is what GetActiveToggleName returns when "all" is selected.
        allGroupToggle.name = "";
        groups.Add(allGroupToggle);
        //create the groupedToggles
        var indexList = new List<string>();
        foreach (var group in groupsRawArray)
        {
            // CollectAllGroups keeps duplicates, so indexList removes them here.
            if (!indexList.Contains(group))
            {
                indexList.Add(group);
                groups.Add(InstantiateGroup(group));
            }
        }






    }

    private Toggle InstantiateGroup(string group)
    {
        Toggle newGroup = Instantiate(groupFilterPrefab, groupFilterPrefab.transform.parent);
        // Any change, on or off, sets the flag that Update picks up.
        newGroup.onValueChanged.AddListener(invokeGroupIfact);
        newGroup.name = group;
        newGroup.transform.GetComponentInChildren<Text>(true).text = group;
        newGroup.gameObject.SetActive(true);
        return newGroup;
    }

    private void invokeGroupIfact(bool arg0)
    {
        isGroupChanged = true;
    }

    internal class chilInfo
    {
        public string group;
        /// <summary>
        /// 剔除分割后最终的命名
        /// </summary>
        public string name;
        public int priority;
        /// <summary>
        /// 原始命名
        /// </summary>
        public string animateName;
    }

    /// <summary>
    /// Splits the name on '-': the first part is the group, the second is the name, and the last
    /// part must parse as the priority. For example, "dance-wave-3" gives group "dance", name
    /// "wave" and priority 3. Names like "idle" (no second part) or "dance-wave" (last part not a
    /// number) throw, and the catch returns a new info with group "其它" and the full name.
    /// </summary>
    private chilInfo CreateChildInfo(string animateName)
    {
        chilInfo info = new chilInfo();
        info.animateName = animateName;
        try
        {
            var splitResult = animateName.Split('-');
            info.group = splitResult[0];
            info.name = splitResult[1];
            // 如果无法转化优先级 返回空异常
            if (!int.TryParse(splitResult[splitResult.Length - 1], out info.priority))
                throw new NullReferenceException();
            return info;
        }
        catch
        {
            return new chilInfo()
            {
                group = "其它",
                animateName = animateName,
                name = animateName,
                priority = 0,
            };
        }
    }

    private List<string> CollectStringList(string[] objects)
    {
        var array = new List<string>();

        foreach (var anim in objects)
        {
            array.Add(anim);
        }
        return array;
    }
    /// <summary>
    /// Maps each name through CreateChildInfo, keeping the input order.
    /// </summary>
    private chilInfo[] CreateSplitResultArray(string[] objects)
    {
        var list = CollectStringList(objects);

        chilInfo[] result = new chilInfo[list.Count];

        for (int i = 0; i < list.Count; i++)
        {
            result[i] = CreateChildInfo(list[i]);
        }
        return result;
    }

    /// <summary>
    /// Returns one group per info, duplicates included.
    /// </summary>
    private string[] CollectAllGroups(chilInfo[] splitResults)
    {
        var groupList = new List<string>();
        foreach (var info in splitResults)
        {
            groupList.Add(info.group);
        }
        return groupList.ToArray();
    }


    private bool isGroupChanged;
    private bool matchMotionKeyword(string motion)
    {
        var keyword = searchField.Keyword;

        // A blank keyword matches everything; otherwise the match is a case-sensitive substring
        // test.
        if (string.IsNullOrWhiteSpace(keyword))
            return true;

        return motion.Contains(keyword);
    }

    private void UpdateAnimationsViewInfo()
    {
        int Lis = ds.alreadyDisplay.FindAll(obj => obj.gameObject.activeInHierarchy).Count;
        // Four entries per row, 46 units per row: 9 visible entries give 3 rows, which is 138.
        int length = (Lis / 4 + (Lis % 4 == 0 ? 0 : 1)) * 46;
        RectTransform rt = Layout.transform as RectTransform;
        // This is negative when the content is shorter than the view, so Update does not move
        // the scrollbar there.
        Scrollable = (int)(length - rt.rect.size.y);

        // The handle is the visible fraction of the content, never below 0.15 of the bar. For
        // example, a view of 100 over 138 gives about 0.72.
        Scroll.size = Mathf.Clamp(rt.rect.size.y / length, 0.15f, 1);
    }

    void RedrawPreview()
    {


    }

    public void Ev_Close(bool value)
    {
        if (value)
        {


            // The callback is cleared after use, so it fires only once; without a callback the
            // motion is added to the character instead.
            if (CallBack != null)
            {
                CallBack?.Invoke(activeMotion);
                CallBack = null;
            }
            else
                Data.AddMotion(activeMotion);
        }

        // Hiding triggers OnDisable, so the close callback runs after the result callback.
        gameObject.SetActive(false);
    }

    [Serializable]
    class DataStruct : UIPanelDataStruct<CharacterAnimationsWindow_AnimateLi>
    {
        /// <summary>
        /// Returns true for every entry.
        /// </summary>
        protected override Func<CharacterAnimationsWindow_AnimateLi, bool> checkInVisibleMethod => (obj) =>
        {
            return true;
        };
    }
}
