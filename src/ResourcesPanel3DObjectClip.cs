/*
 * One cell in the resource list that shows a thumbnail or extension label for one of three content
 * kinds and lets the user click or drag it into the scene. Each SetItem overload stores the
 * content, picks the click action and a loadability check, and sets up the preview. Clicking
 * resolvable content sets listenResolve, after which Update polls progress each frame until the
 * content reports Resolved. A drag begins only when the loadability check passes, and dropping on
 * a hit point imports the local file, then places and selects the new object.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TMPro;
using System.IO;
using static Vision.MovieDirector.Editor;
using UnityEngine.Networking;

public class ResourcesPanel3DObjectClip : RectMonoBehaviour, IObjectPreviewTextureProvider, IRecyclable, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler,IPointerDownHandler, IPointerUpHandler,IDragDropObject
{
    /// <summary>
    /// Null when content is not a ResourceContentObject3D.
    /// </summary>
    public ResourceContentObject3D Content { get { return content as ResourceContentObject3D; } }

    [SerializeField]
    TMP_Text txtPreview;
    [SerializeField]
    private RawImage img;
    [SerializeField]
    private Image downloadProgressImage;
    [SerializeField]
    private Image needsDownloadImg;

    /// <summary>
    /// True while a resolve is in flight; it drives per-frame progress polling and which download
    /// widgets are shown.
    /// </summary>
    private bool listenResolve;
    private Action onPointerClicked;
    private object content;
    [SerializeField]
    private Graphic outlineGraphic;
    private Transform operateFieldRoot;
    /// <summary>
    /// Time.time deadline set on press; a click counts only before it.
    /// </summary>
    private float clickTimer;

    private bool pointerEntered;

    /// <summary>
    /// Decides whether a drag may start; each SetItem overload replaces it.
    /// </summary>
    private Func<bool> checkResoucesLoadable = () => false;
    private bool pointerPressed;
    private bool pointerDraging;
    private GameObject loadedGameobject;

    private void Update()
    {

        if (listenResolve)
        {
            UpdateDownloadProgress();
        }

    }


    /// <summary>
    /// Clears the hover outline whenever the cell is enabled, so a reused cell starts unhovered.
    /// </summary>
    protected override void OnEnable()
    {
        OnPointerExit(null);
    }

    private void UpdateDownloadProgress()
    {
        SetDownloadablePart(true);
        // Hides the needs-download icon even when SetDownloadablePart just showed it.
        needsDownloadImg.gameObject.SetActive(false);
        this.downloadProgressImage.fillAmount = Content.ResolveProgress;

        if (Content.Resolved)
        {
            // Cleared before the call below so the operate root, shown for value or listenResolve,
            // actually hides.
            listenResolve = false;

            SetDownloadablePart(false);
        }
    }

    private void SetDownloadablePart(bool value)
    {
        // Cached lazily as the parent of needsDownloadImg.
        if (!operateFieldRoot)
        {
            operateFieldRoot = needsDownloadImg.transform.parent;
        }
        operateFieldRoot.gameObject.SetActive(value || listenResolve);
        needsDownloadImg.gameObject.SetActive(!listenResolve);

        downloadProgressImage.transform.parent.gameObject.SetActive(listenResolve);
    }

    private void prepareFileAndLoadFbxFile()
    {
        ResourceContentAnimzAsset cmd = (content as ResourceContentAnimzAsset);
        SetDownloadablePart(true);

        // Repeated clicks during a resolve do not start another one.
        if (!listenResolve)
        {
            listenResolve = true;
            cmd.BeginResolve();
        }
    }

    private void BeginDownloadAssets()
    {
        // Skips content that is already resolved or already resolving.
        if (!Content.Resolved && !listenResolve)
        {
            listenResolve = true;
            Content.BeginResolve();
        }
    }

    private void LoadFileAndDoStuff()
    {
        var fo = content as ResourceContentObjectFile;
        string filepath = fo.ReferenceFile;

        string ext = System.IO.Path.GetExtension(filepath);
        // GetExtension keeps the dot, e.g. "chair.fbx" gives ".fbx", passed on as "fbx"; a path
        // without an extension yields an empty string.
        if (ext.StartsWith("."))
        {
            ext = ext.Substring(1);
        }
        Importer.ImportFile(filepath, this.name, ext);
    }

    public void Prepare()
    {
        this.gameObject.SetActive(true);
    }

    public void Recycle()
    {
        this.gameObject.SetActive(false);
        // Dropped so a recycled cell never shows the previous item's thumbnail.
        this.img.texture = null;
    }

    internal void SetItem(ResourceContentAnimzAsset item)
    {
        content = item;
        UpdateDownloadProgress();
        onPointerClicked = prepareFileAndLoadFbxFile;

        txtPreview.gameObject.SetActive(false);
        img.gameObject.SetActive(true);

        DownloadCenter.DownloadOrReload(item.Reference.thumbnail, t =>
        {
            img.texture = t;
        });

        SetDownloadablePart(!item.Resolved);

        // Evaluated at drag time, so the asset becomes draggable once its resolve completes.
        this.checkResoucesLoadable = () => item.Resolved;

        UpdateGUIState();
    }

    internal void SetItem(ResourceContentObjectFile content)
    {
        // Local files are always draggable.
        this.checkResoucesLoadable = () => true;

        this.content = content;
        this.onPointerClicked = this.LoadFileAndDoStuff;

        txtPreview.gameObject.SetActive(true);
        img.gameObject.SetActive(false);
        UpdateGUIState();
        txtPreview.text = content.Extension;
        SetDownloadablePart(false);

        // The preview image sits beside the file with .png in place of its extension, e.g.
        // C:/m/chair.fbx looks for C:/m/chair.png.
        string src = new FileInfo(content.ReferenceFile).FullName;

        string dst = src.Substring(0, src.LastIndexOf(".")) + ".png";

        if (File.Exists(dst))
        {
            UnityWebRequest req = UnityWebRequestTexture.GetTexture(dst);
            // The extension label stays visible until the texture arrives; if no PNG exists it
            // remains.
            req.SendWebRequest().completed += ao =>
              {
                  img.texture = DownloadHandlerTexture.GetContent(req);
                  txtPreview.gameObject.SetActive(false);
                  img.gameObject.SetActive(true);

              };


        }

    }

    internal void SetItem(ResourceContentObject3D content)
    {
        // This kind never passes the check, so dragging it never starts.
        this.checkResoucesLoadable = () => false;
        this.content = content;
        UpdateDownloadProgress();

        onPointerClicked = BeginDownloadAssets;
        txtPreview.gameObject.SetActive(false);
        img.gameObject.SetActive(true);

        this.content = content;
        content.UpdateDetailAsync(new Action<string, Texture>((str, tex) =>
        {
            // Renames this cell's GameObject to the detail string.
            this.name = str;
            this.img.texture = tex;
        }));

        UpdateGUIState();
    }

    private void UpdateGUIState()
    {
        this.downloadProgressImage.fillAmount = 0;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Drag is refused for content that fails the current loadability check.
        if (!this.checkResoucesLoadable())
        {
            return;
        }
        loadedGameobject = null;
        pointerDraging = true;
        Vision.MovieDirector.Editor.AssetDragDropManager.BeginDrag(this);
    }

    public void OnDrag(PointerEventData eventData)
    {

        AssetDragDropManager.Draing(this);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        pointerDraging = false;
        AssetDragDropManager.Drop(this);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Left)
        {
            // Example: a press at 10.0 s sets the deadline to 10.5 s, so a release click at 10.3 s
            // runs the action and one at 10.7 s does nothing.
            if (clickTimer > Time.time)
            {
                this.onPointerClicked?.Invoke();
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        clickTimer = Time.time + 0.5f;
        // Turns off the drag threshold for this press so dragging starts on the first movement.
        eventData.useDragThreshold = false;

        pointerPressed = true;
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        pointerPressed = false;
    }


    public void OnPointerEnter(PointerEventData eventData)
    {
        pointerEntered = true;

        onHoverStateChanged();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        pointerEntered = false;

        onHoverStateChanged();
    }

    protected void onHoverStateChanged()
    {
        outlineGraphic.gameObject.SetActive(pointerEntered);
    }

    public Texture GetDragDropPreviewTexture()
    {
        return img.texture;
    }

    public void OnDrop(bool hashit, RaycastHit info)
    {
        if (hashit)
        {
            // Captured by the callback and filled through ref before the import, so the callback
            // names the new object with the value set in loadGameobjectAsync.
            string uid = string.Empty;

            Action<NormalSceneObject3D> callback = (NormalSceneObject3D go) =>
            {

                Transform gotrans = go.transform;
                go.name = uid;
                // Placed 0.05 units above the hit point, upright.
                gotrans.position = info.point + Vector3.up * 0.05f;
                gotrans.rotation = Quaternion.identity;
                VAEditor.Select(go.gameObject);
            };

            loadGameobjectAsync(ref uid, callback);
        }
    }

    private void loadGameobjectAsync(ref string uid, Action<NormalSceneObject3D> callback)
    {
        string src = string.Empty;
        string ext = "zip";
        // Animz assets import the saved copy of their URL as a zip, named by title.
        if (content is ResourceContentAnimzAsset)
        {
            ResourceContentAnimzAsset rca = (content as ResourceContentAnimzAsset);
            src = Global.Environment.GetSaveName(rca.Reference.url);
            uid = rca.Reference.title;

        }
        else if (content is ResourceContentObjectFile)
        {
            // Files are named by file name without extension, e.g. models/chair.fbx gives uid
            // chair and ext fbx.
            src = (content as ResourceContentObjectFile).ReferenceFile;
            uid = Path.GetFileNameWithoutExtension(src);
            ext = Path.GetExtension(src).Substring(1);
        }
        else
        {
            Debug.LogError("Drop UnknowContent.");
            return;

        }

        // Stops with an error log when the resolved local path has no file.
        if (!File.Exists(src))
        {
            Debug.LogError($"未找到本地文件:{uid},{src}");
            return;
        }

        Importer.ImportFile(src, callback, uid, ext, "");
    }
}
