/*
 * Timeline marker for one camera keyframe (FlagsDetail). It places itself from the keyframe's
 * time, shows one of three icons for its flag type, and is paired with a 3D model (visibleCam)
 * that the parent Timeline_Camera returns or creates. A left click seeks the player to the
 * keyframe and binds the model to the camera editor; a right click opens a menu that shows the
 * time, captures the main camera pose, converts the type or deletes the marker. A horizontal drag
 * moves the marker, and on drop it writes the new time back and saves the config. SetDirty defers
 * the overridable onDragPositionChanged hook to the next Update, and Prepare and Recycle reset the
 * marker for pooling.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Timeline_CameraFlag : RectMonoBehaviour, IRecyclable,
    IPointerClickHandler,
    IBeginDragHandler, IDragHandler, IEndDragHandler

{
    /// <summary>
    /// When true, dragging is disabled and the right-click menu offers no delete or type
    /// conversion.
    /// </summary>
    public bool lockDragGraphic
    {
        get;
        private set;
    }


    public CameraFlag Flag
    {
        get
        {
            return Detail.type;
        }
        set
        {
            // Assigning the current type is a no-op, so no OnSetFlag event and no Refresh happen.
            if (Detail.type != value)
                modifyCameraFlag(value);
        }
    }

    internal Timeline_Camera.FlagsDetail Detail
    {
        get; private set;
    }

    protected Timeline_Camera parent;

    [SerializeField]
    private Image[] images;
    [SerializeField]
    private UnityCameraFlagEvent OnSetFlag;

    private bool isDirty = true;


    [Serializable]
    public class UnityCameraFlagEvent : UnityEvent<CameraFlag> { }

    [SerializeField]
    protected Timeline_CameraFlagVisibleModel visibleCam;

    protected override void Start()
    {
        // A keyframe that is still Undefine at Start becomes Flash and goes through the full
        // modifyCameraFlag path.
        if (Detail != null)
            if (Flag == CameraFlag.Undefine)
                this.Flag = CameraFlag.Flash;
    }

    protected virtual void Update()
    {
        // isDirty starts true, so the hook always runs on the first Update and afterwards at most
        // once per frame after each SetDirty.
        if (isDirty)
        {
            this.ClearDirty();
        }
    }

    protected virtual void ClearDirty()
    {
        isDirty = false;
        onDragPositionChanged();
    }

    private void CreatePreviewInstance()
    {
        CheckParentObject();
        this.visibleCam = parent.createFlagBind(Detail);
        OnUpdateVisibleDetails();
    }

    private void CheckParentObject()
    {
        if (parent == null)
        {
            parent = GetComponentInParent<Timeline_Camera>();
        }
    }

    private void modifyCameraFlag(CameraFlag value)
    {
        Detail.type = value;

        OnSetFlag?.Invoke(value);

        // Hides every icon first, so that Refresh leaves exactly the one matching the type
        // visible.
        foreach (var item in images)
        {
            item.gameObject.SetActive(false);
        }
        this.Refresh();
    }

    internal virtual void Refresh()
    {
        UpdateAnchorPosition();

        // Icon slots: Flash uses index 2, Roaming 1 and Undefine 0, so images needs at least three
        // entries.
        switch (Flag)
        {
            case CameraFlag.Flash:
                images[2].gameObject.SetActive(true);
                break;
            case CameraFlag.Roaming:
                images[1].gameObject.SetActive(true);
                break;
            case CameraFlag.Undefine:
                images[0].gameObject.SetActive(true);
                break;
        }
        // The parent is first asked for a model already bound to this marker, and a new one is
        // created only if none exists; Unity's bool test also treats a destroyed model as missing.
        if (!visibleCam)
        {
            CheckParentObject();
            visibleCam = parent.Get(this);
        }

        if (!visibleCam)
        {
            CreatePreviewInstance();
        }

        // Show can still hide the model when
        // Timeline_CameraFlagVisibleModel.HideCamera3DModelRunning is set.
        visibleCam.Show();
        OnUpdateVisibleDetails();

    }

    internal virtual void SetReference(Timeline_Camera.FlagsDetail flagsDetail, Timeline_Camera parent)
    {
        this.Detail = flagsDetail;
        this.Flag = flagsDetail.type;

    }
    internal void SetLock(bool v)
    {
        this.lockDragGraphic = v;
    }

    private void OnUpdateVisibleDetails()
    {
        visibleCam?.UpdatePosition();
    }

    private void UpdateAnchorPosition()
    {
        // For example, time 3, offset 1 and factor 40 give x = 160.
        float x = (Detail.time + Player.Offset) * Player.Time2AnchoredPosition;
        Vector2 pos = Rect.anchoredPosition;
        pos.x = x;
        Rect.anchoredPosition = pos;
    }

    /// <summary>
    /// Both pool hooks clear Detail, so SetReference must run before Refresh or Flag, which read
    /// Detail.
    /// </summary>
    public virtual void Prepare()
    {
        Detail = null;
        this.visibleCam = null;
        gameObject.SetActive(true);
    }

    public virtual void Recycle()
    {
        Detail = null;
        this.visibleCam = null;
        gameObject.SetActive(false);
        
    }

    private void itemRightClick()
    {
        if (lockDragGraphic)
        {
            // A locked marker gets only an informational entry with no action and the
            // capture-camera entry.
            VisionPopupMenu.DrawMenu(
                new popupmenudata[]{
                    new popupmenudata{ txt= "相机初始位置<color=red>不可删除</color>"  },
                    new popupmenudata{ txt= "使用当前相机位置" , action= SetCurrentCameraTransform},
                },true);
            return;
        }
        VisionPopupMenu.DrawMenu(new popupmenudata[]{
                new popupmenudata{ txt= "时间："+GetTimeString()  },
                new popupmenudata{ txt= "使用当前相机位置" , action= SetCurrentCameraTransform},
                new popupmenudata{ txt = string.Format("转换为 ({0})" , Flag == CameraFlag.Roaming ?"闪现镜头":"漫游镜头"), action= SetSWFlagType},
                new popupmenudata{ txt = "删除当前节点", action = deleteCurrent },
            },true);
    }

    private void itemLeftClick()
    {
        Player.ManualSeek(Detail.time);
        CamerasGroupEditor.Rev_On();
        CamerasGroupEditor.Bind(visibleCam);
        CamerasGroupEditor.UIRoot.UpdateTexture(Detail);

        Timeline_Camera.SetActiveFlag(this);
        var t = ViewController.ViewControlBall;
        t.position = Detail.position;
        t.rotation = Detail.rotation;
    }

    public virtual void SetDirty()
    {
        this.isDirty = true;
    }

    internal void deleteCurrent()
    {
        CheckParentObject();
        this.parent.Delete(this);
    }

    private void printCurrentDetails()
    {
        this.onDragPositionChanged();
    }

    private void SetSWFlagType()
    {
        // Flash becomes Roaming; Roaming and Undefine both become Flash.
        if (this.Flag == CameraFlag.Flash)
            this.Flag = CameraFlag.Roaming;
        else this.Flag = CameraFlag.Flash;

        this.Detail.type = this.Flag;

        Timeline_Camera.SaveConfig();

        this.SetDirty();
    }

    private string GetTimeString()
    {
        float time = Detail.time;
        // "F" uses the culture's default decimal digits, typically two, so 3.5 shows as 3.50.
        return time.ToString("F") + " 秒";
    }

    internal void SetCurrentCameraTransform()
    {
        var cam = Camera.main;
        // With no main camera nothing is copied or saved, but the marker is still dirtied.
        if (cam)
        {
            this.Detail.position = cam.transform.position;
            this.Detail.rotation = cam.transform.rotation;
            OnUpdateVisibleDetails();
            Timeline_Camera.SaveConfig();
        }

        this.SetDirty();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!this.lockDragGraphic)
        {
            var pixel = Rect.anchoredPosition.x;
            // Reverses UpdateAnchorPosition's formula. A drop at or before time zero snaps back to
            // the press position and saves nothing.
            var time = pixel * Player.Pixel2Time - Player.Offset;
            if (time > 0)
            {
                Detail.time = time;
                Timeline_Camera.SaveConfig();
            }
            else
                Rect.anchoredPosition = pressRectPosition;

        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            itemRightClick();
        }
        else if (eventData.button == PointerEventData.InputButton.Left)
        {
            itemLeftClick();
        }

        // Runs after every click, including buttons other than left and right.
        onDragPositionChanged();
    }

    private Vector2 pressRectPosition;

    public void OnDrag(PointerEventData eventData)
    {
        if (!this.lockDragGraphic)
        {
            // Only the horizontal pointer travel since the press is applied, relative to the
            // position captured in OnBeginDrag, so the marker stays on its row.
            Vector2 dragOffset = eventData.position - eventData.pressPosition;
            Rect.anchoredPosition = pressRectPosition + new Vector2(dragOffset.x, 0);
            onDragPositionChanged();
        }
    }
    protected virtual void onDragPositionChanged()
    {
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Captured even when locked, because OnEndDrag's snap-back uses this value.
        pressRectPosition = Rect.anchoredPosition;
        print(name + " begin drag");
    }
}
