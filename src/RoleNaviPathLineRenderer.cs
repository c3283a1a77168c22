/*
 * Draws a role's navigation path in the editor with three LineRenderers: one for the path's own
 * keys, a preview line fed by UpdatePreview, and a grey view of a chosen CharacterMotivate's keys.
 * SetDirty only sets a flag, and the path line is rebuilt on the next FixedUpdate. The grey view
 * is handed to a RoleNaviPathPhysics component, which builds a collider for each segment so a
 * click can call Insert and add a key between two existing keys. Agent lookups are forwarded to
 * the RoleNavDrawer, and the IEditor and hotkey members keep an active flag and virtual hooks for
 * subclasses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vision.MovieDirector.Role;
using Vision.MovieDirector.Role.AI;
using TalbevikCor.Unity;
using TalbevikCor.Unity.Common;

public class RoleNaviPathLineRenderer : RoleNaviPathRenderer, IEditor, IHotkeyReceiver, System.IDisposable, IHotkeyHandler
{
    #region IEditor
    public bool Delete()
    {
        Debug.LogError("Nav Delete");
        return true;
    }

    public bool Copy()
    {
        Debug.LogError("Nav Copy");
        return true;
    }

    public bool Paste()
    {
        Debug.LogError("Nav Paste");
        return true;
    }

    /// <summary>
    /// Setting true runs SetActive and setting false runs SetDeactive, so subclasses react through
    /// onSetActived and onSetDeactived.
    /// </summary>
    public bool isActived
    {
        get
        {
            return m_isActived;
        }
        set
        {
            if (value)
            {
                SetActive();
                return;
            }
            SetDeactive();
        }
    }
    public string EditorName { get; set; } = "EditorBase_UnNamed";

    public virtual List<Hotkey> InterestHotkey { get; set; } = new List<Hotkey>();

    public virtual List<KeyCode> InterestKeyCode { get; set; } = new List<KeyCode>();

    #endregion
    [SerializeField] LineRenderer wayPointRenderer;

    [SerializeField] LineRenderer previewWayPoint;

    [SerializeField] LineRenderer wayPointView;

    [SerializeField] RoleNavDrawer drawer;
    RoleNaviPathPhysics linePhysica;
    protected RoleNaviPathLineRenderer()
    {
        EditorName = "Role Nav Path Line Editor";
    }

    public virtual int EditorIndex { get; set; }

    public virtual void Dispose()
    {
    }

    public virtual void SetActive()
    {
        m_isActived = true;
        onSetActived();
    }

    public virtual void SetDeactive()
    {
        m_isActived = false;
        onSetDeactived();
    }

    protected virtual void onSetActived()
    {
    }
    protected virtual void onSetDeactived()
    {
    }
    bool m_isActived;

    public virtual void ReceiveDown(KeyCode key)
    {

    }

    public virtual void ReceiveDown(Hotkey key)
    {

    }

    public virtual void ReceiveHold(KeyCode key)
    {

    }

    public virtual void ReceiveHold(Hotkey key)
    {

    }

    public virtual void ReceiveUp(KeyCode key)
    {

    }

    public virtual void ReceiveUp(Hotkey key)
    {

    }

    public virtual void Run()
    {

    }

    /// <summary>
    /// Lifts every drawn point 0.25 units above its key position, for the path, preview and grey
    /// lines alike.
    /// </summary>
    Vector3 waypointoffset = new Vector3(0, 0.25f, 0);


    void Awake()
    {
        linePhysica = gameObject.AddComponent<RoleNaviPathPhysics>();
        wayPointRenderer.positionCount = 0;
        previewWayPoint.positionCount = 0;
        // Starting with an empty grey view also clears the physics colliders and calls
        // DisablePathEditor on the path editor singleton, if one exists.
        SetwayPointView(null);
        if (drawer == null) CreateDrawer();
        Hide();
    }

    void FixedUpdate()
    {
        if (isDirty)
        {
            isDirty = false;
            redraw();
        }
    }

    /// <summary>
    /// Runs when the last key is deleted. It removes the path from the role's transforms, clears
    /// the content editor, refreshes the timeline, disables the path editor, and after 0.2 s seeks
    /// the player to its current time again.
    /// </summary>
    public override void OnDeleteLastKey()
    {
        Role.TransCtrl.Remove(Path);
        ContentEditor.Singleton.ShutdownAndClear();
        Role.ReferenceTimeline.Refresh();
        Editor3D_RolePath.Singleton?.DisablePathEditor();
        CoroutineHelper.DoInLater(() =>
        { 
            Player.Seek(Player.Time.time); 
        }, 0.2f);
        TalbevikDebug.LogEditor("Nav Path Editor Remove Last One", TalbevikDebugLogType.Normal_5);
    }

    public override void Hide()
    {
        wayPointRenderer.enabled = false;
        previewWayPoint.enabled = false;
        ClearMsg();
    }

    public override void Show()
    {
        wayPointRenderer.enabled = true;
        previewWayPoint.enabled = true;
        ClearMsg();
    }

    void ClearMsg()
    {
        wayPointView.positionCount = 0;
        linePhysica?.Clear();
        drawer?.RunClc();
    }

    void CreateDrawer()
    {
        drawer = gameObject.AddComponent<RoleNavDrawer>();
        drawer.Init();
    }

    bool isDirty;
    public override void SetDirty()
    {
        isDirty = true;
    }

    void redraw()
    {
        if (Path == null) return;
        // A line needs two points; with fewer, the path line is emptied and nothing is drawn.
        if (KeyCount < 2)
        {
            wayPointRenderer.positionCount = 0;
            return;
        }
        var points = new Vector3[KeyCount];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = this[i].position + waypointoffset;
        }
        SetWayPointRenderer(points);
    }

    void SetWayPointRenderer(Vector3[] points)
    {
        wayPointRenderer.positionCount = points.Length;
        wayPointRenderer.SetPositions(points);
    }

    void SetwayPointView(Vector3[] points)
    {
        if (points == null || points.Length == 0)
        {
            wayPointView.positionCount = 0;
            linePhysica?.Clear();
            wayPointView.enabled = false;
            Editor3D_RolePath.Singleton?.DisablePathEditor();
            return;
        }
        // Stores a frame number ten frames after the current one, which is read through
        // DrawthingsFrameCount.
        drawThingsFrame = Time.frameCount + 10;
        wayPointView.enabled = true;
        wayPointView.positionCount = points.Length;
        wayPointView.SetPositions(points);
        // The colliders are rebuilt from the positions just set on wayPointView, so this call has
        // to follow SetPositions.
        linePhysica.UpdatePhysic(wayPointView);
    }

    /// <summary>
    /// The offset is applied to the caller's array in place, so an array passed directly is changed
    /// after the call.
    /// </summary>
    public void UpdatePreview(params Vector3[] points)
    {
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = points[i] + waypointoffset;
        }
        previewWayPoint.positionCount = points.Length;
        previewWayPoint.SetPositions(points);
    }

    internal void ClearDrawGrey(CharacterMotivate reference = null)
    {
        // With no reference, everything is cleared. With a reference, the view is cleared only if
        // that motivate is the one currently drawn, so another caller's view stays.
        if (drawnGrey == reference || reference == null)
        {
            SetwayPointView(null);
            drawer.Update(null);
            drawnGrey = null;
        }
    }

    internal void DrawGrey()
    {
        // Redraws the keys of the current drawnGrey after Insert changes them; drawnGrey must
        // already be set by DrawGrey(reference).
        var points = new Vector3[drawnGrey.Keys.Count];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = drawnGrey.Keys[i].position + waypointoffset;
        }
        SetwayPointView(points);
    }


    internal void Insert(int from, int to, RaycastHit hit)
    {
        RoleNaviPathKey f, t;
        f = drawnGrey.Keys[from];
        t = drawnGrey.Keys[to];
        // The new key takes the start key's rotation and a time interpolated by the hit's distance
        // to each end. Example: f.time 2, t.time 6, a hit 1 unit from f and 3 units from t gives 2
        // + 0.25 * 4 = 3.
        RoleNaviPathKey newX = new RoleNaviPathKey()
        {
            position = hit.point,
            rotation = f.rotation,
            time = f.time + computeMTime(f.position, t.position, hit.point) * (t.time - f.time)
        };
        // Bumps the version, then inserts at index to, so the new key sits between from and to.
        drawnGrey.version++;
        drawnGrey.Keys.Insert(to, newX);
        DrawGrey();
    }

    private float computeMTime(Vector3 from, Vector3 to, Vector3 center)
    {
        float a = Vector3.Distance(from, center);
        float b = Vector3.Distance(to, center);
        // Guards the 0/0 case when both ends and the hit coincide. Otherwise it returns the from
        // side's share of the total distance, a value between 0 and 1.
        if (a == b && a == 0) return 0;
        return a / (a + b);
    }

    internal void DrawGrey(CharacterMotivate reference)
    {
        // Remembers the reference for Insert, DrawGrey() and ClearDrawGrey, and passes it to the
        // drawer, which builds its agents from it.
        drawnGrey = reference;
        drawer.Update(reference);
        var points = new Vector3[reference.Keys.Count];
        for (int i = 0; i < points.Length; i++)
        {
            points[i] = reference.Keys[i].position + waypointoffset;
        }

        SetwayPointView(points);
    }

    internal ICollection<w2sRoleNavPointAgent> GetDrawnAgents()
    {
        return drawer.GetDrawnAgents();
    }

    internal int IndexOf(w2sRoleNavPointAgent obj)
    {
        return drawer.IndexOf(obj);
    }

    internal w2sRoleNavPointAgent GetAgentByKey(RoleNaviPathKey flag)
    {
        return drawer.FindAgent(flag);
    }

    internal IEditor GetGrayDrawer()
    {
        return drawer;
    }

    int drawThingsFrame;
    public int DrawthingsFrameCount { get { return drawThingsFrame; } }
    public bool Enabled_1 { get { return wayPointRenderer.enabled; } }
    public bool Enabled_2 { get { return previewWayPoint.enabled; } }
    public bool Enabled_3 { get { return wayPointView.enabled; } }

    CharacterMotivate drawnGrey;
}
