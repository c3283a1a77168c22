/*
 * Provides editor UI components: a side menu that widens on hover and animates its items, trees
 * built from Transform children, and a scrollable list of scene objects whose rows show lock state
 * and turn clicks into selection. Each PresettingItem reports pointer enter and exit to its
 * PresettingGroup, which keeps a single active child and tells it to expand or collapse.
 * CollectComponents walks the transform tree recursively and fills TreeElement children.
 * VisionObjectsTreeView rebuilds its rows whenever the editor version changes, then works out
 * content height and scrollbar size. Each row places itself from its depth, its index and the
 * view's scroll offset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static VAEditor;
using Vision;
using Vision.MovieDirector;
using static Vision.MovieDirector.Editor;
using TreeViewElement = com.hinxcor.unity.gui.TreeViewElement;

public class TabSwap : MonoBehaviour
{
    TabSwapItem[] m_Children;

    internal void setActive(TabSwapItem tabSwapItem)
    {
    }
}

public class TabSwapItem : ClickableItem
{
    public TabSwap Group;

    protected override void onPointerClick()
    {
        // Forwards the click to the owning group, so the group decides which item becomes active.
        Group.setActive(this);
    }

    public void activeState()
    {
    }
}

/// <summary>
/// Animates its own width: 43 when collapsed and 120 while the pointer is over it. Its items' hover
/// state is tracked through Enter and Exit.
/// </summary>
public class PresettingGroup : RectMonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    PresettingItem activeChild;
    float destinateWidth;
    bool runClamp;

    [SerializeField]
    PresettingItem loadMainMenu;
    [SerializeField]
    PresettingItem loadSubtitleSetting;

    protected override void Start()
    {
        base.Start();
        loadMainMenu.onClicked.AddListener(TryLoadMainMenu);
        loadSubtitleSetting.onClicked.AddListener(TryLoadSubtitleSetting);
        // OnPointerExit ignores its argument, so passing null starts the panel collapsing toward
        // width 43 when it is created.
        OnPointerExit(null);
    }

    private void Update()
    {
        if (runClamp)
        {
            var size = Rect.sizeDelta;
            // Each frame covers one eighth of the remaining gap; for example, going from 43 to 120
            // the first frame gives 43 + 77 × 0.125 ≈ 52.6. Once the width is within 1 unit it
            // snaps to the target and runClamp stops further updates.
            size.x = Mathf.Lerp(size.x, destinateWidth, 0.125f);
            if (Mathf.Abs(size.x - destinateWidth) < 1)
            {
                size.x = destinateWidth;
                runClamp = false;
            }
            Rect.sizeDelta = size;
        }
    }

    void TryLoadMainMenu()
    {
        // The cast picks the IPropertiesProvider overload of SetOn for the null argument.
        VAEditor.Editor.GetMainDynamicPropertiesPanel().SetOn((IPropertiesProvider)null);
    }

    void TryLoadSubtitleSetting()
    {
        SubtitlePlayer.singleton.DrawProperties();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        destinateWidth = 120;
        runClamp = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        runClamp = true;
        destinateWidth = 43;
    }

    /// <summary>
    /// The previous active child is replaced without being told to exit.
    /// </summary>
    internal void Enter(PresettingItem presettingItem)
    {
        activeChild = presettingItem;
        activeChild.pointerEnter();
    }

    internal void Exit(PresettingItem presettingItem)
    {
        // Only the current active child is collapsed, so an exit from an item that is no longer
        // active is ignored.
        if (activeChild == presettingItem)
        {
            activeChild = null;
            presettingItem.pointerExit();
        }
    }
}

/// <summary>
/// A menu entry whose background width and graphic colors animate between a collapsed and an
/// expanded state. Clicks are raised through onClicked, which the group subscribes to.
/// </summary>
public class PresettingItem : RectMonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField]
    Graphic[] graphics;
    [SerializeField]
    ColorBlock3State Colors;
    [SerializeField]
    PresettingGroup parent;
    [SerializeField]
    RectTransform backgroundGraphic;

    bool runClamp;
    float destinateWidth;

    public UnityEvent onClicked = new UnityEvent();

    protected override void Start()
    {
        base.Start();
        setDefState();
    }

    private void Update()
    {
        if (runClamp)
        {
            var size = backgroundGraphic.sizeDelta;
            size.x = Mathf.Lerp(size.x, destinateWidth, 0.125f);
            if (Mathf.Abs(size.x - destinateWidth) < 1)
            {
                size.x = destinateWidth;
                runClamp = false;
            }
            backgroundGraphic.sizeDelta = size;
        }
    }

    protected override void OnEnable()
    {
        setDefState();
    }

    /// <summary>
    /// First reports an exit to the group, which collapses the item only if it is active. It then
    /// collapses the item unconditionally, so it always starts in the normal, collapsed look.
    /// </summary>
    void setDefState()
    {
        OnPointerExit(null);
        pointerExit();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        parent.Enter(this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        parent.Exit(this);
    }

    internal void pointerExit()
    {
        // Target sizeDelta.x of -100, reached by the same lerp-and-snap in Update.
        destinateWidth = -100;
        runClamp = true;
        setMarkColors(Colors.Normal);
    }

    internal void pointerEnter()
    {
        destinateWidth = 140;
        runClamp = true;
        setMarkColors(Colors.Enter);
    }

    void setMarkColors(Color color)
    {
        if (graphics != null)
        {
            int cnt = graphics.Length;
            for (int i = 0; i < cnt; i++)
            {
                // Fades over 0.125 s, ignoring time scale, and includes alpha.
                graphics[i].CrossFadeColor(color, 0.125f, true, true);
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        onClicked?.Invoke();
    }
}

/// <summary>
/// 层次视图面板，传入根对象就能绘制
/// <para>如果传入的根对象是scene或调用SetRoot(SceneObjectMono)绘制一个场景下的所有物体</para>
/// <para>如果是canvas加载一个canvas对象下的所有物体</para>
/// </summary>
public class TreeViewHierarchy : TreeViewHierarchy<Transform>
{
    [SerializeField]
    protected TreeElement[] elements;

    public TreeElement Root;

    protected virtual void Start()
    {

        // The tree is rooted at this component's own transform. Descendants without a Transform
        // never appear, because CollectComponents filters on T.
        Root = new TreeElement(transform);
        CollectComponents(Root, transform);
        // Only the top-level children are copied into the serialized array; deeper levels are
        // reached through each element's Children.
        elements = Root.Children.ConvertAll(i => i as TreeElement).ToArray();
        print("Started");
    }


}

public class TreeViewHierarchy<T> : MonoBehaviour where T : Component
{
    /// <summary>
    /// 调用此方法收集其下面的组件并添加到root之下
    /// </summary>
    /// <param name="root"></param>
    /// <param name="_troot"></param>
    protected void CollectComponents(TreeElement root, T _troot)
    {

        // A leaf returns here and keeps the empty list created by the TreeElement constructor.
        if (_troot.transform.childCount == 0) return;
        int childCount = _troot.transform.childCount;
        // Replaces any existing children, so calling again on the same root rebuilds it rather
        // than adding to it.
        root.Children = new List<TreeViewElement>();
        for (int i = 0; i < childCount; i++)
        {
            // A child without a T component is skipped together with its whole subtree. Index
            // keeps the real sibling index, so if only children 0 and 2 match, their Index values
            // are 0 and 2.
            T val = _troot.transform.GetChild(i).GetComponent<T>();
            if (val)
            {
                var end = new TreeElement(val)
                {
                    Name = val.name,
                    ElementType = "obj",
                    Index = i,
                    Parent = root
                };
                root.Children.Add(end);
                CollectComponents(end, val);
            }
        }
    }


    /// <summary>
    /// 元素
    /// </summary>
    [System.Serializable]
    public class TreeElement : TreeViewElement
    {
        /// <summary>
        /// Reports not visible when the component is missing or destroyed, or when its GameObject
        /// is inactive in the hierarchy.
        /// </summary>
        public override bool Visible => Component ? Component.gameObject.activeInHierarchy : false;

        public TreeElement()
        {
            Children = new List<TreeViewElement>();
        }
        public TreeElement(T com) : this()
        {
            Component = com;
            Children = new List<TreeViewElement>();
        }
        public T Component { get; }

        public override string ToString()
        {
            // Builds a depth-first text dump: one line for this element, then each child's own
            // dump appended in order.
            var stb = new System.Text.StringBuilder();
            stb.AppendLine(GetFormartedString());
            if (Children != null)
                foreach (var c in Children)
                    stb.Append(c.ToString());
            return stb.ToString();
        }

        /// <summary>
        /// 在此改动层级标志符
        /// </summary>
        /// <returns></returns>
        string GetFormartedString()
        {
            return GetPrefixStr() + "-" + Name + "-" + ElementType;
        }


        string GetPrefixStr()
        {
            System.Text.StringBuilder r = new System.Text.StringBuilder();
            // For Depth 3 this gives two "|\t" indents followed by "3.<Index>┕-". Depth 0 gives an
            // empty prefix.
            for (int i = 0; i < Depth - 1; i++)
            {
                r.Append("|\t");
            }
            if (Depth > 0)
                r.Append($"{Depth}.{Index}┕-");
            return r.ToString();
        }
    }
}

public class TreeViewHierarchyDrawer : TreeViewHierarchyDrawer<TreeViewHierarchy.TreeElement>
{
    public override void Draw(TreeViewHierarchy.TreeElement obj, com.hinxcor.unity.gui.TreeView par)
    {
        // Stores the owning tree and the element, so that clicks on this drawer can be traced back
        // to its data.
        Root = par;
        SetText(obj.Name);
        Reference = obj;//把reference引用到draw的器件
    }
}

public abstract class TreeViewHierarchyDrawer<T> : com.hinxcor.unity.gui.TreeViewElementDrawer<T> where T : TreeViewElement
{

}

public class TreeViewHierarchyGUI : com.hinxcor.unity.gui.TreeView<TreeViewHierarchy.TreeElement>
{

    [SerializeField]
    TreeViewHierarchy view;
    [SerializeField]
    TreeViewHierarchyDrawer prefab;

    protected override void Start()
    {
        ds = new DataStruct();
        // The prefab is hidden and used only as a template for the drawers the tree creates.
        prefab.gameObject.SetActive(false);
        ds.prefab = prefab;
    }
    private void Update()
    {
        // The tree is filled only when Space is pressed, using whatever view.Root holds at that
        // moment.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            SetRoot(view.Root);
            Refresh();
        }
    }
    private class DataStruct : DataStruct<com.hinxcor.unity.gui.TreeViewElementDrawer<TreeViewHierarchy.TreeElement>>
    {

    }
}

public class VisionTreeViewDataProvider : TreeViewHierarchy<SceneObjectMono>
{
    public void UpdateTreeViewData(SceneObjectMono d3root)
    {

    }
}

[AddComponentMenu("_hidden/Hierarchy绘制管理")]
public class VisionObjectsTreeView : com.hinxcor.unity.gui.TreeView<VisionObjectTreeViewElement>, IScrollHandler
{
    [SerializeField]
    private VisionObjectsTreeViewDrawer prefab;
    [SerializeField]
    MaskableGraphic nonObjectsWasDisplayedTips;
    [SerializeField]
    Scrollbar scroller;


    public float ScrollSpeed = 35;
    public float offset = 0f;

    bool hasInit = false;

    /// <summary>
    /// hasInit is needed because OnEnable can call Start before Unity does, and Start must not
    /// register the scroll listener twice.
    /// </summary>
    protected override void Start()
    {
        if (hasInit) { return; }
        ds = new DataStruct();
        prefab.gameObject.SetActive(false);
        VisionHelper.RawComponent<RectMask2D>(prefab.transform.parent);
        ds.prefab = prefab;
        hasInit = true;
        scroller.onValueChanged.AddListener(ScrollValueChanged);
    }

    private void ScrollValueChanged(float arg0)
    {
        // Setting the version one behind the editor's forces the next Update to Refresh, which
        // turns the new scroller.value into offset.
        updatedVersion = VAEditor.Editor.EditorVersion - 1;
    }

    int updatedVersion;
    float scrollable;
    float UpdateContentHeight;
    RectTransform container;
    private void Update()
    {
        // Rows are repositioned every frame, so changes to offset move them without a rebuild.
        if (updatedVersion != VAEditor.Editor.EditorVersion) { Refresh(); }
        foreach (var i in ds.alreadyDisplay)
            i.UpdatePosition();
        if (container)
            if (UpdateContentHeight != container.rect.height)
                updatedVersion--;

        if (scroller.gameObject.activeInHierarchy)
        if (ScrollListening != 0)
        {
            //缓动
            var nSL = (Mathf.Abs(ScrollListening) > 0.01f ? 0.5f : 1) * ScrollListening;
            ScrollListening *= Mathf.Abs(ScrollListening) > 0.01f ? 0.5f : 0f;

            // Pixels to scroll, clamped to [0, scrollable]; for example offset 0 with nSL 0.5
            // gives 17.5. Dividing by scrollable works because the scroller is active only when
            // scrollable > 0. Setting value triggers ScrollValueChanged, which schedules the
            // refresh that moves the rows.
            float dest = offset + (nSL * ScrollSpeed);//滚动速度
            dest = Mathf.Clamp(dest, 0, scrollable);
            if (!UserInputUtility.Anykey)
                scroller.value = dest / scrollable;
        }
    }


    protected override void OnEnable()
    {
        // OnEnable can run before Start, so the pool is created here when it is missing.
        if (ds == null) Start();
        Refresh();
    }
    protected override void UpdatePanel()
    {
        var viewer = VAEditor.Scene.GetCurrentSceneView();
        // Order matters: the root comes from the current scene view, the rows are computed and
        // redrawn, and only then are the positions measured.
        SetRoot(viewer);

        calculateNeedsToDrawItems();
        ClearDS();
        redrawNeedsToDrawObjects();
        updateDirtyPanel();
        updatedVersion = VAEditor.Editor.EditorVersion;
        nonObjectsWasDisplayedTips.gameObject.SetActive(ds.alreadyDisplay.Count <= 0);

        if (!container)
            container = prefab.transform.parent as RectTransform;
        float panelHeight = container.rect.height;
        // 65535 is a start value for the minimum. With no rows, the content height becomes
        // negative, the Max with panelHeight turns it into panelHeight, and scrollable ends up at
        // 0.
        float elementOffset = 65535;
        float maxval = 0;

        foreach (var i in ds.alreadyDisplay)
        {
            var rect = i.transform as RectTransform;
            elementOffset = Mathf.Min(rect.anchoredPosition.y, elementOffset);
            maxval = Mathf.Max(rect.anchoredPosition.y, maxval);
        }
        // Example: rows at y 0 down to -260 with a row height of 65 give 0 - (-260) + 65 = 325.
        var ContentHeight = maxval - elementOffset + prefab.Rect.rect.height; //此为自动布局后显示大小
        ContentHeight = Mathf.Max(panelHeight, ContentHeight);

        scrollable = ContentHeight - panelHeight;
        scroller.gameObject.SetActive(scrollable > 0);
        // For example, a 200 panel over 400 of content gives a bar size of 0.5. The clamp keeps
        // the bar at least 0.1.
        float barsize = panelHeight / ContentHeight;
        barsize = Mathf.Clamp(barsize, 0.1f, 1);
        scroller.size = barsize;
        if (scrollable > 0)
        {
            // Keeps the same scroll proportion after the content height changes.
            offset = scrollable * scroller.value;
        }
        else
        {
            offset = 0;
        }
        UpdateContentHeight = panelHeight;
    }

    public void OnScroll(PointerEventData eventData)
    {
        // Wheel deltas add up between frames and are used up gradually by Update.
        ScrollListening += UserInputUtility.GetMouseWheel();
    }
    float ScrollListening = 0;
    private class DataStruct : DataStruct<com.hinxcor.unity.gui.TreeViewElementDrawer<VisionObjectTreeViewElement>>
    {

    }
}

[AddComponentMenu("_hidden/Hierarchy子项")]
public class VisionObjectsTreeViewDrawer : com.hinxcor.unity.gui.TreeViewElementDrawer<VisionObjectTreeViewElement>,
    IPointerEnterHandler, IPointerExitHandler
    , IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler, IPointerDownHandler
{
    /// <summary>
    /// Row background state is derived from the bstate flags through computeGraphicState.
    /// </summary>
    _GraphicState state;
    //点击状态
    GraphicStateBase bstate = new GraphicStateBase();

    [SerializeField]
    private Image backgroundImg;
    [SerializeField]
    private ColorBlock3State Colors;

    [SerializeField]
    private Image objectTypeIcon;


    [SerializeField]
    private Graphic itemLockedGraphic;


    public VisionObjectsTreeView Parent => Root as VisionObjectsTreeView;

    protected override void Start()
    {
        base.Start();
        OnPointerExit(null);

        //注册监控mono对象名称改变的行为
        Vision.MovieDirector.Editor.PropertyListener.AddListener<string>(GetReferenceDisplayName, this, elementNameChanged);
    }

    public override void UpdatePosition()
    {
        // Indent is depth × tabWidth; the vertical position is the list offset minus index ×
        // itemSpacing. For example, depth 2, tabWidth 20, index 3, spacing 30 and offset 50 give
        // (40, -40).
        Rect.anchoredPosition = new Vector2(Reference.Depth * tabWidth, Parent.offset - (itemSpacing * Reference.Index));
    }

    /// <summary>
    /// Only sets the flag; the color changes on the next onStateChanged.
    /// </summary>
    public void Select()
    {
        bstate.isActived = true;
    }
    public void Deselect()
    {
        bstate.isActived = false;
    }

    protected override void OnEnable()
    {
        OnPointerExit(null);
    }
    public override void Draw(VisionObjectTreeViewElement obj, com.hinxcor.unity.gui.TreeView parent)
    {
        // The GameObject name shows depth, a fold marker (-/+) and the element name.
        name = $"{obj.Depth}. {(obj.foldout ? "-" : "+")}{obj.Name}";

        Reference = obj;
        Root = parent;
        SetText(Reference.Name);
        OnPointerExit(null);

        OnElementWasSet();
        // The icon is looked up by "icon_" plus ElementType. If none is found, the previous sprite
        // stays.
        Sprite iconSprite = Global.Data.GetSpriteByName($"icon_{Reference.ElementType}");
        if (iconSprite)
        {
            objectTypeIcon.sprite = iconSprite;
            objectTypeIcon.SetNativeSize();
        }
    }
    string GetReferenceDisplayName()
    {
        try
        {
            // Canvas items take their name from their graphicBehaviour. Any exception returns a
            // placeholder label instead of propagating.
            if (Reference is TreeElementCanvasItem)
            {

                return (Reference as TreeElementCanvasItem).graphicBehaviour.name;
            }
            else
                return Reference.name;
        }
        catch
        {
            return "error get object name";
        }
    }
    void elementNameChanged(Object ele, string new_name)
    {
        SetText(new_name);
    }
    #region 元素属性绘制，用于当用户改变元素属性时及更新元素显示
    void OnElementWasSet()
    {
        // An element with a Component is treated as a scene object; anything else is treated as a
        // canvas item.
        if (Reference.Component)
        {
            UpdateLockGraphicVisionMono();
        }
        else
        {
            UpdateLockGraphicState_Canvasitem(); //更改可见时显示锁定图标
        }
    }
    #endregion


    #region 元素样式
    #region 元素样式控制
    void onStateChanged()
    {
        state = computeGraphicState();
        // The background is re-enabled on every change, so only the disabled case hides it.
        backgroundImg.gameObject.SetActive(true);
        switch (state)
        {
            case _GraphicState.normal:
                backgroundImg.color = Colors.Normal;
                break;
            case _GraphicState.hovered:
                backgroundImg.color = Colors.Enter;
                break;
            case _GraphicState.pressed:
                backgroundImg.color = Colors.Hold;
                break;
            case _GraphicState.disabled:
                backgroundImg.gameObject.SetActive(false);
                break;
            default:
                break;
        }
        UpdateGUIState();

    }
    _GraphicState computeGraphicState()
    {
        // Active, pressed or dragging takes priority over hover.
        if (bstate.isActived || bstate.isPressed || bstate.isDraging)
        {
            return _GraphicState.pressed;
        }
        else if (bstate.isHovered)
        {
            return _GraphicState.hovered;
        }
        return _GraphicState.normal;
    }
    #endregion
    #region 锁定功能
    void UpdateLockedGraphicLocation()
    {
        if (itemLockedGraphic.gameObject.activeInHierarchy)
        {
            var posX = Rect.anchoredPosition.x;
            var rect = itemLockedGraphic.rectTransform;
            var pos = rect.anchoredPosition;
            // Cancels the row's indentation; for example, a row at x 40 puts the icon at local x
            // -40, keeping lock icons aligned at every depth.
            pos.x = -posX;
            rect.anchoredPosition = pos;
        }
    }
    void UpdateLockGraphicState_Canvasitem()
    {
        VisionGraphicBehaviour com = (Reference as TreeElementCanvasItem).graphicBehaviour;
        bool _isLocked = false;
        // A missing graphicBehaviour counts as unlocked.
        if (com)
            _isLocked = com.locked;
        itemLockedGraphic.gameObject.SetActive(_isLocked);
        UpdateLockedGraphicLocation();
    }

    void onMouseClick_CanvasItem(PointerEventData eventData, VisionGraphicBehaviour com)
    {
        // Right click toggles the lock and refreshes the icon. Left click selects the parent
        // layer's GameObject and sends focus. Other buttons do nothing.
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            com.locked = !com.locked;
            UpdateLockGraphicState_Canvasitem();
        }
        else if (eventData.button == PointerEventData.InputButton.Left)
        {
            ICanvasLayer parent = com.Parent;
            if (parent)
            {
                VAEditor.Select(parent.Component.gameObject);
                ViewTool_UserKeys.SendFocus();
            }
        }

    }
    void UpdateLockGraphicVisionMono()
    {
        itemLockedGraphic.gameObject.SetActive(Reference.isLocked);
        UpdateLockedGraphicLocation();
    }
    void onMouseClickVisionMono(PointerEventData eventData, SceneObjectMono com)
    {
        // Same scheme for scene objects, except that a left click selects the object itself.
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            com.Locked = !com.Locked;
            UpdateLockGraphicVisionMono();
        }
        else if (eventData.button == PointerEventData.InputButton.Left)
        {
            VAEditor.Select(com);
            ViewTool_UserKeys.SendFocus();
        }
    }
    #endregion

    /// <summary>
    /// 拖拽行为设计
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        bstate.isDraging = true;
        onStateChanged();
    }

    public void OnDrag(PointerEventData eventData)
    {
        Debug.LogError(name + " isDraging.");
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        bstate.isDraging = false;
        onStateChanged();
    }

    /// <summary>
    /// 鼠标行为设计，点击、进入、离开、接受鼠标信号就要处理颜色
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        bstate.isHovered = true;
        onStateChanged();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        bstate.isHovered = false;
        onStateChanged();
    }

    /// <summary>
    /// uGUI只有被添加到另一个gui中才能正确检测到鼠标点击
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        // Dispatches on whether the element wraps a scene object or a canvas item.
        SceneObjectMono com = Reference.Component;
        if (com)
        {
            onMouseClickVisionMono(eventData, com);
        }
        else
        {
            TreeElementCanvasItem ele = Reference as TreeElementCanvasItem;
            VisionGraphicBehaviour comCanvas = ele?.graphicBehaviour;
            onMouseClick_CanvasItem(eventData, comCanvas);
        }
    }
    public void OnPointerDown(PointerEventData eventData)
    {

    }



    #endregion
}
