/*
 * A pooled UI tile that shows one character option set as a thumbnail, reacts to hover, hides
 * itself by keyword filters and hands itself to AssetDragDropManager while dragged. SetData stores
 * the data, renames the GameObject to the description and resolves a thumbnail in one of three
 * ways: the source's own thumbnail, a cached PNG loaded from disk, or a freshly rendered preview
 * that is then saved. Rendering runs in a coroutine, and a static frame marker lets all tiles
 * render at most one preview per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

using v3dCharacter;
using Character = v3dCharacter.Character;

using static Vision.MovieDirector.Editor;

public class ResourcesPanelCharacterClip : RectMonoBehaviour, IRecyclable,
    IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler, IBeginDragHandler, IDragHandler, IEndDragHandler,
    IPointerClickHandler, IPointerUpHandler, IObjectPreviewTextureProvider, IDragDropObject
{

    /// <summary>
    /// Set only by SetData; null until then.
    /// </summary>
    public ResourceContentCharacter Source { get; private set; }

    public Character.CharacterOptions Charset { get; private set; }


    public string Desc { get; private set; }

    /// <summary>
    /// Number of applied filters found in the tile's name, recomputed by UpdateFilterMatch.
    /// </summary>
    internal int KeywordMatchLevel { get; private set; }

    public RawImage targetGraphic;

    [SerializeField]
    private Graphic hoveredStateGraphic = null;
    #region 组件
    public bool Visible
    {
        get
        {
            return gameObject.activeInHierarchy;
        }
    }

    private float clickTimer = 0f;

    #endregion
    #region 回收
    public void Prepare()
    {
        gameObject.SetActive(true);
    }

    public void Recycle()
    {
        gameObject.SetActive(false);
    }
    #endregion


   internal void SetData(ResourceContentCharacter source, Character.CharacterOptions charset, string desc )
    {
        Source = source;
        Charset = charset;
        Desc = desc;

        // The GameObject name is what UpdateFilterMatch searches, so filtering matches against the
        // description.
        name = desc;
        tryResolveThumbnail();

        // Resetting hover matters for recycled tiles that were hovered when hidden.
        pointerEntered = false;
        onHoverStateChanged();
    }

    private void tryResolveThumbnail( )
    {

        //由于预览图直接使用object的预览图,所以要刷新一次
        if (Source?.thumbnail != null)
        {
            targetGraphic.texture = Source.thumbnail;
            return;
        }
        var size = targetGraphic.rectTransform.rect.size;
        int width = (int)size.x;
        int height = (int)size.y;
        // Size is truncated to ints and part of the key, so a 128x96 tile and a 64x64 tile of the
        // same character cache separate files.
        var thumbname = string.Format("thumb_role_{0}_{1}_{2}_{3}", Source.hash, Desc, width, height);
        // The graphic's name doubles as the tile's current request key, which the async callbacks
        // compare against.
        targetGraphic.name = thumbname;
        var saveName = Global.Environment.GetSaveName(thumbname);

        if (!System.IO.File.Exists(saveName))
        {
            GenAnSaveImg(saveName);
        }
        else
        {
            LoadImageFrom(saveName);
        }
    }

    void LoadImageFrom(string preferSaveName) 
    {
        UnityWebRequest gettReq = UnityWebRequestTexture.GetTexture(preferSaveName);
        gettReq.SendWebRequest().completed += (ao) =>
        {
            // The tile may have been given other data meanwhile.
            if (Source?.thumbnail != null || Global.Environment.GetSaveName(targetGraphic.name) != preferSaveName)
                return;
            Texture2D imgTexture = DownloadHandlerTexture.GetContent(gettReq);
            targetGraphic.texture = imgTexture;
        };
    }


    private void GenAnSaveImg(string preferSaveName)
    {
        TalbevikCor.Unity.CoroutineHelper.PushCoroutine(genAnSaveThumbnailAsync(preferSaveName));
    }

    /// <summary>
    /// Shared by every tile; holds the frame count of the last preview render.
    /// </summary>
    static int busyFrame = -1;

    IEnumerator genAnSaveThumbnailAsync(string savename)
    {

        //保证中间没有任何图片
        yield return new WaitForEndOfFrame();
        // Waits until a frame where no other tile has rendered yet.
        while (busyFrame == Time.frameCount)
        {
            yield return new WaitForEndOfFrame();
        }
        // The tile may have been given other data meanwhile; its own request covers that data.
        if (Source?.thumbnail != null || Global.Environment.GetSaveName(targetGraphic.name) != savename)
        {
            yield break;
        }
        // Claimed before rendering so other waiting tiles skip this frame.
        busyFrame = Time.frameCount;

        RuntimePreviewGenerator.TransparentBackground = true;
        // Applies this tile's options to the source character before the preview is taken, so the
        // image reflects them.
        CharacterObjectHelper.UpdateOptions(Source.Character, Charset);
        var size = targetGraphic.rectTransform.rect.size;
        int width = (int)size.x;
        int height = (int)size.y;

        Texture2D preview = RuntimePreviewGenerator.GenerateModelPreview(Source.Character.Character.transform, width, height, true);

        // Shown immediately; the PNG write below only serves later loads.
        targetGraphic.texture = preview;
        preview.name = targetGraphic.name;

        var bytes = preview.EncodeToPNG();

        System.IO.FileInfo file = new System.IO.FileInfo(savename);
        // The save folder may not exist on first use.
        if (!file.Directory.Exists)
        {
            file.Directory.Create();
        }
        System.IO.File.WriteAllBytes(savename, bytes);
    }



    internal void UpdateFilterMatch(List<string> appliedFilters)
    {
        // Counts filters that occur as substrings of the name; for filters "red" and "hat" and
        // name "red_hat_girl" the level is 2 and the tile shows. An empty filter list gives 0 and
        // hides every tile.
        KeywordMatchLevel = 0;
        foreach (var f in appliedFilters)
        {
            if (name.Contains(f))
                KeywordMatchLevel += 1;
        }

        if (KeywordMatchLevel == 0)
        {
            SetVisible(false);
        }
        else
        {
            SetVisible(true);
        }

    }

    internal void SetVisible(bool v)
    {
        gameObject.SetActive(v);
    }

    # region 拖拽 和 事件
    bool pointerEntered = false, pointerPressed = false, pointerDraging = false;
    public void OnBeginDrag(PointerEventData eventData)
    {
        pointerDraging = true;
        // Drag works because OnPointerDown disabled the drag threshold, so dragging starts on the
        // first movement.
        AssetDragDropManager.BeginDrag(this);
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





    //编辑器的点击预览 逻辑
    public void OnPointerClick(PointerEventData eventData)
    {
        // clickTimer is set to press time plus 0.5 seconds, so only a left click released within
        // half a second of the press counts; it now only logs.
        if (eventData.button == PointerEventData.InputButton.Left && clickTimer > Time.time)
        {
            TalbevikDebug.LogEditor("单击创建内容. 弃用", Color.red);
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        clickTimer = Time.time + 0.5f;
        eventData.useDragThreshold = false; //阻止进入拖拽 以准备点击预览
        pointerPressed = true;
    }


    public void OnPointerUp(PointerEventData eventData)
    {
        // pointerPressed and pointerDraging are tracked but not read in this class.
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
        // Needs hoveredStateGraphic assigned in the inspector, since SetData calls this on every
        // assignment.
        hoveredStateGraphic.gameObject.SetActive(pointerEntered);
    }
    #endregion

    #region 针对 ObjectPreview
    public Texture GetDragDropPreviewTexture()
    {
        // Whatever the tile currently shows; may be empty while a load or render is still pending.
        return targetGraphic.texture;
    }
    #endregion

    #region 支持拖放到场景创建的物体
    public void OnDrop(bool hashit, RaycastHit info)
    {
        // Reports a miss; a hit is also just logged, so dropping never creates anything.
        if (!hashit)
        {
            Debug.LogError("cannot create this item");
            return;
        }
        Debug.LogError("不在使用本地资源, 弃用此方法");

    }
    #endregion
}
