/*
 * Manages one timeline row whose clips are drawn by outside code through DrawClip and removed
 * through Delete, with clip views pooled in a DataStruct: alreadyDisplay holds shown views and
 * freeToUse recycled ones. Start registers the row as a mediator under a tick-based name and with
 * TimelineGUIManager, and OnDestroy undoes both. Scale, offset and forced-refresh notifications
 * make every displayed clip re-apply its ClipRange. Playback hooks and the refresh button's Flush
 * only forward to public delegates that the owner assigns. Removing clip data goes through a
 * handler given by SetHandler.
 */
using TalbevikCor;
using TalbevikCor.MVC.Core;
using TalbevikCor.MVC.Interfaces;
using TalbevikCor.MVC.Patterns;
using Notification = TalbevikCor.MVC.Patterns.Notification;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vision.MovieDirector;

/// <summary>
/// 当前时间线 自动以动态参数跟随影响行为 
/// </summary>
public class TimelineAutoType : TimeLineGUISample, IPlayableObject ,IMediator
{
    /// <summary>
    /// 类私有的颜色配置文件
    /// </summary>
    [SerializeField] static ColorProfile colorProfile;
    /// <summary>
    /// Loaded by name on first access and cached in the static field for all rows.
    /// </summary>
    public static ColorProfile Colors
    {
        get
        {
            if (colorProfile == null)
            {
                colorProfile = Global.Data.GetNamedAssets<ColorProfile>("_cpf_02");
            }
            return colorProfile;
        }
    }

    [Header("自动类型行内容")]
    [SerializeField] TimelineAutoTypeClip prefab;
    [SerializeField] Button addButton;
    [SerializeField] InputField titleInputField;

    DataStruct ds = new DataStruct();
    TimelineAutoTypeClipHandler handler;

    private void Start()
    {
        // The remainder keeps the id within 0 to int.MaxValue - 1 for a non-negative tick count.
        timelineID = (int)(System.DateTime.Now.Ticks % int.MaxValue);
        if (UseAddButton)
        {
            addButton.onClick.AddListener(addClickButtonClicked); 
        }
        else
        {
            addButton?.gameObject.SetActive(false);
        }
        // The tick count makes each row's mediator name distinct from rows started at other
        // moments.
        mediatorName = $"TimelineAutoType_{System.DateTime.Now.Ticks}";
        Facade.instance.RegisterMediator(this);
        TimelineGUIManager.RegisterTimeline(this);
    }

    private void OnDestroy()
    {
        TimelineGUIManager.UnRegisterTimeline(this);
        // Guards the case where Start never ran, so no mediator was registered.
        if (mediatorName != null)
        {
            Facade.instance.RemoveMediator(mediatorName);
        }
    }

    internal void Delete(TimelineAutoTypeClip clip)
    {
        // 删除数据内容
        if (handler!=null)
        {
            handler.Delete(clip.Clip);
            // 删除显示内容
            ds.alreadyDisplay.Remove(clip);
            // After the handler removes the data, the view is reset and pushed onto the free stack
            // for reuse.
            clip.Recycle();
            ds.freeToUse.Push(clip);
        }
        else
        {
            // Without a handler nothing is removed and the view stays displayed.
            TalbevikDebug.NotImplementedException();
        }
    }

    internal virtual bool UseAddButton { get; set; } = false;

    protected virtual void addClickButtonClicked()
    { TalbevikDebug.NotImplementedException(); }

    public void SetTitle(string title)
    {
        titleInputField.text = title;
    }

    public void DrawClip(ClipRange clip, string text = "",Sprite icon = null ,Color custom = default,IPropertiesProvider properties= null)
    {
        // The first DrawClip hands the template to ds and hides it, so the template itself is
        // never shown as a clip.
        if (ds.prefab == null)
        {
            RunInit();
        }
        var target = ds.GetT();
        ds.alreadyDisplay.Add(target);

        target.Prepare();
        target.SetParent(this);
        target.SetItem(clip);
        target.SetText(text);
        target.SetIcon(icon);
        target.SetPropertiesProvider(properties);
        // Colors with alpha at or below 0.2, including the default all-zero color, keep the clip's
        // own color; alpha 0.5 would override it.
        if (custom.a>0.2f)
        {
            target.SetMainColor(custom); 
        }
    }
    internal void Clear()
    {
        ds.ClearAlreadyDisplay();
    }

    internal void SetHandler(TimelineAutoTypeClipHandler handler)
    {
        this.handler = handler;
    }

    void RunInit()
    {
        ds.prefab = prefab;
        prefab.gameObject.SetActive(false);
    }

    internal void Release()
    {
        // Only one clip can be under edit, so the loop stops after ending that edit.
        foreach (var item in ds.alreadyDisplay)
        {
            if (item.IsCurrentEdit)
            {
                ContentEditor.Singleton.UnEdit();
                break; 
            }
        }
    }

    class DataStruct : UIPanelDataStruct<TimelineAutoTypeClip>{ }

    public string mediatorName { get ; set ; }

    public void HandleNotification(Notification notification)
    {
        var n = notification.name;
        // These names match listNotificationInterests; any other notification is ignored.
        if (n == ("ChangeTimeRulerScale") || n == "event-Force refresh time line" || n == "TimelineOffsetChanged")
        {
            UpdateChildren();
        }
    }

    void UpdateChildren()
    {
        foreach (var c in ds.alreadyDisplay)
        {
            c.Refresh();
        }
    }

    public string[] listNotificationInterests()
    {
        return new string[] { 
            "event-Force refresh time line",
            "ChangeTimeRulerScale",
            "TimelineOffsetChanged"
        };
    }

    #region  IPlayableObject
    public System.Action onPrepare;
    public System.Action onQuitPlay;
    public System.Action<float> onSeek;

    public void Prepare()
    {
        onPrepare?.Invoke();
    }

    public void QuitPlay()
    {
        onQuitPlay?.Invoke();
    }

    public override void RedrawContent(ClipRange clip)
    {
        TalbevikDebug.NotImplementedException();
    }

    public void Seek(float time)
    {
        onSeek?.Invoke(time);
    }

    public void SendNotification(string name, object data)
    { }
    #endregion

    protected override ICollection<TimelineEditorable_Clip> getKnownClips()
    {
        // Returns a copy, so callers cannot change alreadyDisplay through it.
        return new List<TimelineEditorable_Clip>(ds.alreadyDisplay);
    }

    public System.Action onFlush;

    /// <summary>
    /// 刷新按钮回调
    /// </summary>
    internal override void Flush()
    {
        onFlush?.Invoke(); 
    }
}
