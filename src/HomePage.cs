/*
 * Builds the home-page UI: a lister that fills pooled toggles for each drive and the documents
 * folder and passes the chosen path to its browser; a main page that keeps exactly one sub-page
 * active, switched by toggles; and a panel base class that builds its path from the parent chain
 * and raises events on enable and disable.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Vision.MovieDirector.Editor;

#region new


public class VisionHomePage_DiskLister : MonoBehaviour
{
    private class DataStruct : UIPanelDataStruct<VisionHomePage_Disk>
    {

    }

    [SerializeField]
    VisionHomePage_Disk diskprefab;
    [SerializeField]
    VisionHomePage_Disk spfolder;

    private VisionHomePage_Browser parent;

    DataStruct ds_disk = new DataStruct();
    DataStruct ds_sp_folder = new DataStruct();


    /// <summary>
    /// Must be called before anything is listed. It sets the pool prefabs, hides the templates and
    /// keeps the browser that receives chosen paths.
    /// </summary>
    public void Init(VisionHomePage_Browser parent)
    {
        ds_disk.prefab = diskprefab;
        ds_sp_folder.prefab = spfolder;
        diskprefab.gameObject.SetActive(false);
        spfolder.gameObject.SetActive(false);
        this.parent = parent;

        ListDiskAndFolders();
    }

    void ListDiskAndFolders()
    {
        // The fixed toggle is moved to the end of the sibling order before its pooled entries are
        // drawn.
        myComputer.transform.SetAsLastSibling();
        myComputer.onValueChanged.AddListener(ifSetMyComputer);
        DrawLocalDiskLists();

        myDesk.transform.SetAsLastSibling();
        myDesk.onValueChanged.AddListener(ifSetMyDesktop);
        DrawLocalFolders();
    }

    void DrawLocalFolders()
    {

        // Takes an instance from the pool and records it as displayed, so the pool tracks it.
        var her = ds_sp_folder.GetT();
        ds_sp_folder.alreadyDisplay.Add(her);
        her.Prepare();
        string documentUri = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
        her.SetFolder("我的文档", documentUri);
        her.GetComponent<Toggle> ().onValueChanged.AddListener(val =>
        {
            if (val)
            {
                // The closure captures documentUri, so turning the toggle on opens that folder.
                parent.SetNewFolder(documentUri);
            }
        });
    }

    void DrawLocalDiskLists()
    {
        var drivers = System.IO.DriveInfo.GetDrives();
        int cnt = drivers.Length;
        for (int i = 0; i < cnt; i++)
        {
            var driver = drivers[i];
            DrawDrive(driver);
        }
    }
    [SerializeField]
    Toggle myDesk;
    private void ifSetMyDesktop(bool arg0)
    {
        if (arg0)
        {
            var desktop = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            parent.SetNewFolder(desktop);
        }
    }

    void DrawDrive(System.IO.DriveInfo driver)
    {
        // The first character of the drive name is used as its label; for example, "C:\" gives
        // 'C', while the full name is passed as the path.
        char Label = driver.Name[0];


        var her = ds_disk.GetT();
        ds_disk.alreadyDisplay.Add(her);
        her.Prepare();
        her.SetFolder($"本地磁盘({Label})", driver.Name);
        her.GetComponent<Toggle>().onValueChanged.AddListener(val =>
        {
            if (val)
            {
                // Each closure captures its own driver, so every toggle opens the root of its own
                // drive.
                parent.SetNewFolder(driver.Name);
            }
        });

    }

    [SerializeField]
    Toggle myComputer;
    private void ifSetMyComputer(bool arg0)
    {
        if (arg0)
        {
            var desktop = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyComputer);
            parent.SetNewFolder(desktop);
        }
    }
}
#endregion

public class VisionHomePage_Main : TreeMenuUGUIPanel
{
    internal static VisionHomePage_Main instance
    {
        get; private set;
    }
    /// <summary>
    /// A null parent makes this panel the start of every Path.
    /// </summary>
    public override TreeMenuUGUIPanel parent => null;
    [SerializeField]
    Button openLocalFileBtn;
    [SerializeField]
    Button open3DSceneEditor;
    [SerializeField]
    kvp[] pages;
    [System.Serializable]
    private class kvp
    {
        public Toggle toggle;
        public TreeMenuUGUIPanel page;
    }

    TreeMenuUGUIPanel lastActivePage;
    protected override void Start()
    {
        // The static instance is read by VisionHomePage_Project as its parent.
        instance = this;
        this.openLocalFileBtn.onClick.AddListener(browserLocalTemplate);
        this.open3DSceneEditor.onClick.AddListener(load3DSceneEditorScene);

        int cnt = pages.Length;
        for (int i = 0; i < cnt; i++)
        {
            // The per-iteration local keeps each listener bound to its own page.
            var page = pages[i];
            page.toggle.onValueChanged.AddListener(v =>
            {
                if (v)
                {
                    SetActivedPage(page.page);
                }
            });
        }
        EnableDefaultPage();
    }

    void browserLocalTemplate()
    {
        Vision.MovieDirector.Editor.OpenNewTemplate();
    }
    void load3DSceneEditorScene()
    {
        Vision.MovieDirector.Editor.App.Load3DMapEditor();
    }


    void EnableDefaultPage()
    {
        // Requires at least one page. If the toggle was off, its listener activates the page
        // first, and the explicit call then turns the same page off and on again.
        pages[0].toggle.isOn = true;
        SetActivedPage(pages[0].page);
    }
    void SetActivedPage(TreeMenuUGUIPanel page)
    {
        // Turns off the previous page before showing the new one, so only one page is visible.
        if (lastActivePage) lastActivePage.SetOff();
        lastActivePage = page;
        lastActivePage.SetOn();
    }
}

public class VisionHomePage_Project : TreeMenuUGUIPanel, IEvravelAssetPanelCustomViewRect
{

    [SerializeField]
    HomePage_CreateProjectPanel createItems;


    [SerializeField]
    GridLayoutCustom customLayout;

    public override TreeMenuUGUIPanel parent => VisionHomePage_Main.instance;

    protected override void Awake()
    {
        // Registers itself as the custom view rect of a sibling EvravelAssetPanel, which must be
        // present.
        GetComponent<EvravelAssetPanel>().CustomViewRect = this;
    }
    protected override void Start()
    {
        createItems.Parent = this;
    }

    public void RestoreViewRect()
    {
        // Resets the custom layout's preferred offset to 0.
        customLayout.SetOffsetPrefer(0);
    }
}

#region 路径列表
public class TreeMenuUGUI : MonoBehaviour
{
}
public abstract class TreeMenuUGUIPanel : RectMonoBehaviour
{
    public static readonly string returnChar = "->";
    [HideInInspector]
    internal UnityPanelEvent onVisible = new UnityPanelEvent();
    [HideInInspector]
    internal UnityPanelEvent onInVisible = new UnityPanelEvent();

    public virtual string PanelName => name;
    public virtual TreeMenuUGUIPanel parent { get; protected set; }

    [HideInInspector]
    public List<TreeMenuUGUIPanel> Children = new List<TreeMenuUGUIPanel>();

    public string Path
    {
        get
        {
            // Recursive; for example, a parent named "Home" with this panel named "Project" gives
            // "Home->Project".
            if (parent)
            {
                return parent.Path + returnChar + PanelName;
            }
            else
            {
                return PanelName;
            }
        }
    }

    /// <summary>
    /// False whenever any ancestor is inactive, not only when this object is.
    /// </summary>
    public bool Actived => gameObject.activeInHierarchy;

    protected override void OnEnable()
    {
        onVisible.Invoke(this);
    }
    protected override void OnDisable()
    {
        onInVisible.Invoke(this);
    }


    #region 方法
    public void SetOn()
    {
        gameObject.SetActive(true);
    }
    public void SetOff()
    {
        gameObject.SetActive(false);
    }
    #endregion
}
internal class UnityPanelEvent : UnityEngine.Events.UnityEvent<TreeMenuUGUIPanel>
{
}
#endregion
