/*
 * Panel is a UI panel tied to a CanvasGroup and tracks a static current panel. Panel<T> shows a
 * panel by setting the group's alpha to 1 and enabling raycasts, and hides it by reversing both,
 * so the object stays active while hidden. It also raises OnDisplay and OnHide and keeps a static
 * reference to the most recent instance for each T.
 */
using TalbevikCor.Unity.UI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class Panel : UserRect
{
    CanvasGroup _canvasg;
    protected static Panel current;
    public static bool AnyPanelActive => current;
    public static string CurrentName { get {
            if (!current) return "No Object";
            else return current.name; } }
    public static Panel Current => current;

    List<Panel> m_Actives;
    public Panel()
    {

    }

    public List<Panel> Actives
    {
        get
        {
            // The list is created on first access, so Actives is never null for readers.
            if (m_Actives == null)
            {
                m_Actives = new List<Panel>();
            }
            return m_Actives;
        }

        protected set { m_Actives = value; }
    }

    /// <summary>
    /// Looks up the CanvasGroup once and caches it in _canvasg.
    /// </summary>
    public CanvasGroup AlphaGroup => _canvasg ? _canvasg : (_canvasg = GetComponent<CanvasGroup>());

    //用于二级界面返回设置
    protected bool ForwordPanel=false;
}
public class Panel<T> : Panel
{
    public Action OnDisplay { get; set; }
    public Action OnHide { get; set; }
    public bool IsOn { get; protected set; }

    internal static Panel<T> single;

    protected override void Awake()
    {
        base.Awake();
        // A static field in a generic class is separate for each closed type, so single holds the
        // last Panel<T> for this T that ran Awake.
        single = this;
    }
    protected override void OnDestroy()
    {
        single = null;
    }
    public virtual void SetOn()
    {
        // When ForwordPanel is set, current and Actives are updated before the IsOn check, so this
        // still runs when the panel is already shown.
        if (ForwordPanel)
        {
            current = this;
            Actives.Add(current);
        }
        if (IsOn) return;

        AlphaGroup.alpha = 1f;
        AlphaGroup.blocksRaycasts = true;
        IsOn = true;
        OnDisplay?.Invoke();
    }
    public virtual void SetOff()
    {
        if (!IsOn) return;
        AlphaGroup.alpha = 0f;
        AlphaGroup.blocksRaycasts = false;
        IsOn = false;
        Panel<T> panel = this;
        Panel.current = panel;
        if (panel) Panel.current = null;
        if (Actives.Contains(this))
            Actives.Remove(this);
        OnHide?.Invoke();
    }

    public virtual void SetData(T obj) { }
}
