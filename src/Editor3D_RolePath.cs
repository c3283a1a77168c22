/*
 * Lets the user build a character's navigation path by clicking in the 3D view. The static
 * EditPath, PreviewPath and ClearPreviewPath calls reach the instance through Singleton. EditPath
 * enables the editor and then binds the path and role to ActivePath. While input is enabled, Run
 * hit-tests the pointer against cached static colliders or the ground plane each frame, moves a
 * marker arrow there and appends a timed key on each click. A right click, the stop key, a click
 * outside the view or the exit button ends the edit. The timeline is then marked dirty, the
 * visuals are cleared, the finish callback is invoked and the editor deactivates.
 */
using System;
using System.Collections.Generic;
using TalbevikCor.Unity;
using UnityEngine;
using Vision.MovieDirector;
using Vision.MovieDirector.Role.AI;

public class Editor3D_RolePath : editorbase, ICursorDescriptionDriver
{
    public enum Mode
    {
        CreateNew,
        Edit,
    }

    public KeyCode stopEditPath = KeyCode.Space;

    /// <summary>
    /// Shared path materials, loaded by the constructor from named assets.
    /// </summary>
    internal static Material prefabMat = null;

    internal static Material prefabMatActived = null;

    internal static Material prefabMatHovered = null;


    /// <summary>
    /// Set by EditPath and PreviewPath and cleared by ClearPreviewPath; read through
    /// LastSignedRole.
    /// </summary>
    private CharacterBehaviour lastSignedRole;

    /// <summary>
    /// Refilled by RecomputeStaticColliders on every EnablePathEditor; Hittest tries these before
    /// the ground plane.
    /// </summary>
    private IVisionRaycastObject[] hittestTargets;

    private RoleNaviPathLineRenderer Renderer;

    RoleNaviPathRenderer m_Actived = null;

    /// <summary>
    /// Gates all pointer input in Run. It stays false until the delayed enablePointerEvent runs and
    /// is reset by pathEditorClear and onSetDeactived.
    /// </summary>
    bool isEnable = false;

    GUIStyle m_curStyle;

    float m_right_downtime = 0;

    Action onEndEditCallback;

    GameObject navPoint;

    int upTime = 0;

    /// <summary>
    /// When nothing is active, logs and caches the scene's line renderer, so later reads return it.
    /// </summary>
    RoleNaviPathRenderer ActivePath
    {
        get
        {
            if (!m_Actived)
            {
                TalbevikDebug.LogEditor("No Active Path But refer this.");
                m_Actived = Renderer;
            }

            return m_Actived;
        }
    }

    /// <summary>
    /// True while the renderer's Enabled_3 flag is set, even if this editor itself is inactive.
    /// </summary>
    internal bool Editing
    {
        get
        {
            if (RoleRenderer.Enabled_3)
                return true;

            return isActived;
        }
    }

    /// <summary>
    /// The y = 0 plane with an upward normal, used as the fallback hit surface.
    /// </summary>
    static readonly Plane horizon = new Plane(Vector3.up, Vector3.zero);

    public static CharacterBehaviour LastSignedRole => Singleton.lastSignedRole;

    /// <summary>
    /// Loads the materials and GUI texture, finds the scene's line renderer (logging an error if
    /// none exists) and creates the hidden marker arrow.
    /// </summary>
    public Editor3D_RolePath()
    {
        prefabMat = Global.Data.GetNamedAssets<Material>("naviPathMaterial");
        prefabMatActived = Global.Data.GetNamedAssets<Material>("naviPathMaterialActived");
        prefabMatHovered = Global.Data.GetNamedAssets<Material>("naviPathMaterialHovered");
        guiBackground = Global.Data.GetNamedTexture("_ongui_dialog_background") as Texture2D;

        Renderer = GameObject.FindObjectOfType<RoleNaviPathLineRenderer>();

        if(!Renderer)
        {
            TalbevikDebug.LogEditor("无法找到渲染器,无法绘制agent path",TalbevikDebugLogType.Error_1);
        }

        GameObject view = Resources.Load<GameObject>("Prefabs/navipointArrow");
        navPoint = GameObject.Instantiate(view);
        // Copies the prefab name so the instance does not carry Unity's "(Clone)" suffix.
        navPoint.name = view.name;
        navPoint.gameObject.SetActive(false);

        EditorName = "角色行动线路编辑器 (Editor3D_RolePath)";
    }

    /// <summary>
    /// Path visibility is refreshed every frame. Without an active path or enabled input, only the
    /// preview-mode stop check runs, and only when the renderer's DrawthingsFrameCount is behind
    /// the current frame.
    /// </summary>
    public override void Run()
    {
        ActivePath?.SetVislble(CanRendererWork());

        if (ActivePath == null || isEnable == false)
        {
            if (RoleRenderer.Enabled_3 && RoleRenderer.DrawthingsFrameCount < UnityEngine.Time.frameCount)
            {
                PathEditorFunctionsEdit();
            }
            return;
        }

        if (isActived == true)
        {
            CursorDescription.Draw(this);
            PathEditorFunctionsCreateNew();
        }
        else
        {
            Debug.LogWarning("WTF");
        }
    }

    protected override void onSetActived()
    {
        Renderer.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clears the input flag and removes the exit button before hiding the renderer object.
    /// </summary>
    protected override void onSetDeactived()
    {
        isEnable = false;

        clear_exit_editor_button();

        Renderer.gameObject.SetActive(false);
    }

    private bool CanRendererWork() => ActivePath != null && isEnable;

    void CompltePathEdit()
    {
        ActivePath?.Role?.ReferenceTimeline?.SetDirty();

        DisablePathEditor();
    }

    /// <summary>
    /// The callback is taken out of the field before it is invoked. Exceptions from it are logged
    /// so OnPathEditEnd and SetDeactive still run.
    /// </summary>
    public void DisablePathEditor()
    {
        pathEditorClear();

        var callback = onEndEditCallback;
        onEndEditCallback = null;

        try
        {
            callback?.Invoke();
            onEndEditCallback = null;
        }
        catch (Exception e)
        {
            TalbevikDebug.LogException(e);
        }

        VAEditor.Editor?.OnPathEditEnd();


        SetDeactive();
    }

    private void pathEditorClear()
    {
        navPoint?.gameObject.SetActive(false);
        isEnable = false;
        Renderer?.Hide();

        ActivePath?.Hide();

        CursorDescription.Draw(null);
    }

    w2sRoleNavPointAgent currentActived;

    /// <summary>
    /// Deselects the previous agent and marks both materials dirty. The agent must not be null,
    /// because SetMatDirty is called on it.
    /// </summary>
    private void markAsSelected(w2sRoleNavPointAgent agent)
    {
        if (currentActived)
        {
            currentActived.onDeselected();
            currentActived.SetMatDirty();
        }

        currentActived = agent;
        currentActived.SetMatDirty();
    }

    void disableButtonClickCallback()
    {
        StopPathEditor();

        TalbevikDebug.LogEditor("StopPathEditor By button click");
    }

    /// <summary>
    /// Activates the editor if needed, stores the finish callback, refreshes the collider cache and
    /// shows the path. Pointer input is switched on only 0.2 seconds later, so clicks in that
    /// window add no points.
    /// </summary>
    public void EnablePathEditor(CharacterMotivate pathData, Action onfinished = null, Mode mode = Mode.CreateNew)
    {
        if(!isActived)
        {
            SetOn();
        }

        onEndEditCallback = onfinished;

        RecomputeStaticColliders();
        ActivePath.Show();

        CoroutineHelper.DoInLater(enablePointerEvent, 0.2f);

        VAEditor.Editor.OnPathEditStart();

        enable_exit_editor_button();
    }

    void enablePointerEvent()
    {
        isEnable = true;

        navPoint.SetActive(false);
        ActivePath.SetDirty();
    }

    /// <summary>
    /// A waypoint needs enabled input, a click this frame and the pointer inside the view rect.
    /// </summary>
    bool CanAddWayPoints() => isEnable && UserInputUtility.Click && VAEditor.PointerInViewRect;

    public void SetOn() => SetActive();

    /// <summary>
    /// DisablePathEditor calls SetDeactive again after the first deactivation.
    /// </summary>
    public void SetOff()
    {
        SetDeactive();
        DisablePathEditor();
    }

    /// <summary>
    /// Uses the same 2 units per second as key timing. A length of 8 shows "8.00" and "4.0"
    /// seconds.
    /// </summary>
    string GetTipsText()
    {
        float length = GetDestnationLength();
        float estimateTime = length / 2;

        return $"长度<color=orange>{length.ToString("0.00")}</color>,需要耗时<color=orange>{estimateTime.ToString("0.0")}</color>秒";
    }

    float GetMayUseTime()
    {
        return GetDestnationLength() / 2;
    }

    /// <summary>
    /// Measures from the last key or, when there are no keys, from the role's position to the
    /// latest HitPoint.
    /// </summary>
    float GetDestnationLength()
    {
        if (ActivePath.KeyCount == 0)
        {
            return Vector3.Distance(ActivePath.Role.transform.position, HitPoint);
        }

        return Vector3.Distance(ActivePath[ActivePath.KeyCount - 1].position, HitPoint);
    }

    /// <summary>
    /// In preview mode, a stop gesture clears the grey preview and forgets the signed role.
    /// </summary>
    void PathEditorFunctionsEdit()
    {
        if (CanStopPathEditor())
        {
            Editor3D_RolePath.ClearPreviewPath(null);
            return;
        }
    }

    /// <summary>
    /// Updated on every successful hit test; the tips text reads it.
    /// </summary>
    Vector3 HitPoint;

    void PathEditorFunctionsCreateNew()
    {
        if (CanStopPathEditor())
        {
            StopPathEditor();
            return;
        }


        isEnable = true;
        if (Hittest(out RaycastHit info))
        {
            UpdateNavPointLocation(navPoint, info);

            //更新测量提示
            HitPoint = info.point;

            if (CanAddWayPoints())
            {
                var motivate = ActivePath.Path;

                // 如果没有任何节点,则先创建一个静态的节点
                if (motivate.Keys.Count == 0)
                {
                    motivate.version++;

                    motivate.Keys.Add(new RoleNaviPathKey()
                    {
                        time = Player.Time.time,
                        position = ActivePath.Role.transform.position,
                        rotation = ActivePath.Role.transform.rotation
                    });
                }

                // The new key follows the path end by the distance from the role's current
                // position at 2 units per second. Example: a role at the origin and a click at (6,
                // 0, 8) give a distance of 10, so the key time is end + 5.
                float lastPointTime = ActivePath.Path.end;

                Vector3 lastPointPostion = ActivePath.Role.transform.position;
                Vector3 currentPointPosition = info.point;

                float moveTime = (currentPointPosition - lastPointPostion).magnitude / 2f;


                // 创建一个新的
                var newKey = new RoleNaviPathKey()
                {
                    position = currentPointPosition,
                    rotation = Quaternion.identity,
                    time = lastPointTime + moveTime
                };

                // The seed key guarantees a previous key here, so the new key faces along the
                // segment from it.
                if (motivate.Keys.Count > 0)
                {
                    // 根据最后一点朝向设置轨迹点朝向

                    var preKey = motivate.Keys[motivate.Keys.Count - 1];

                    var dir = (newKey.position - preKey.position).normalized;
                    var rot = Quaternion.LookRotation(dir);

                    newKey.rotation = rot;
                }

                // version is bumped before each change to Keys.
                motivate.version++;
                motivate.Keys.Add(newKey);

                // Seeks playback to the new key's time, then redraws the path and marks the role's
                // timeline dirty.
                Player.Seek(newKey.time);

                ActivePath.SetDirty();
                ActivePath.Role.ReferenceTimeline.SetDirty();
            }

            // Previews a line from the last key, or from the role, to the hit point. Outside the
            // view an empty array clears the preview.
            if (VAEditor.PointerInViewRect)
            {
                if (ActivePath.KeyCount > 0)
                    Renderer.UpdatePreview(ActivePath.Path.Keys[ActivePath.KeyCount - 1].position, info.point);
                else
                    Renderer.UpdatePreview(ActivePath.Role.transform.position, info.point);
            }
            else
            {
                Renderer.UpdatePreview(Array.Empty<Vector3>());
            }
        }
    }

    void StopPathEditor()
    {
        PlayerButton.StopFrame = Time.frameCount + 10;
        CompltePathEdit();
    }

    void RecomputeStaticColliders()
    {
        hittestTargets = VisionRaycastHelper.ComputeAllStaticColliders();
    }

    #region Hittest


    /// <summary>
    /// Only tests while the pointer is inside the view. It returns the first static collider hit,
    /// otherwise the point on the y = 0 plane. A ray that is parallel to the plane or points away
    /// from it gives false.
    /// </summary>
    public bool Hittest(out RaycastHit info)
    {
        info = new RaycastHit();

        if (VAEditor.PointerInViewRect)
        {
            var aimRay = UserInputUtility.mainCameraToScreenPointRay;

            if (VisionRaycastHelper.HittestStaticObjects(aimRay, hittestTargets, out var results))
            {
                info = results[0];
                return true;
            }

            if (horizon.Raycast(aimRay, out float enter))
            {
                info.point = aimRay.GetPoint(enter);
                info.normal = Vector3.up;
                return true;
            }
        }


        return false;
    }

    /// <summary>
    /// Stops on a click outside the view, a right click inside it, or the stopEditPath key (Space
    /// by default).
    /// </summary>
    bool CanStopPathEditor()
    {
        if (UserInputUtility.Click)
        {
            if (!VAEditor.PointerInViewRect)
            {
                return true;
            }
        }

        if (VAEditor.PointerInViewRect)
            if (UserInputUtility.RightClick)
            {
                return true;
            }

        return Input.GetKeyDown(stopEditPath);
    }
    #endregion

    #region 工具

    /// <summary>
    /// Points the arrow's up axis into the surface and lifts it along the normal by 5% of the
    /// camera distance. Example: at 20 units away the arrow sits 1 unit off the surface.
    /// </summary>
    internal static void UpdateNavPointLocation(GameObject navPoint, RaycastHit info)
    {
        float dist = Vector3.Distance(Camera.main.transform.position, info.point);

        navPoint.transform.up = -info.normal;
        navPoint.transform.position = info.point + info.normal * 0.05f * dist;
    }

    private void clearPreviewPath(CharacterMotivate reference)
    {
        Renderer.ClearDrawGrey(reference);
        VAEditor.SetRaycastTargets<Component>(null);

        PathEditorIndexGUI.Clear();
    }

    private void previewPath(CharacterMotivate reference)
    {
        SetOn();

        Renderer.DrawGrey(reference);

        VisionEditor.Editor.SetEditor(Renderer);

        enable_exit_editor_button();
    }

    /// <summary>
    /// EnablePathEditor runs first; its delayed input enabling gives time to sort keys by time,
    /// seek to the last key and bind the path and role. The finish callback hands the same path
    /// back to the caller.
    /// </summary>
    void editPath(CharacterBehaviour ctrl, CharacterMotivate path, System.Action<CharacterMotivate> callback)
    {
        SetOn();

        EnablePathEditor(path,
            () =>
            {
                callback?.Invoke(path);
            },
            mode: Mode.CreateNew
        );

        if (path.Keys.Count > 0)
        {
            path.version++;
            path.Keys.Sort((a, b) => a.time.CompareTo(b.time));
            Player.ManualSeek(path.Keys[path.Keys.Count - 1].time);
        }

        ActivePath.Path = path;
        ActivePath.Role = ctrl;


        enable_exit_editor_button();
    }

    internal void OnDeleteLastAgent()
    {
        ActivePath.OnDeleteLastKey();
    }

    /// <summary>
    /// Removes the button by the same label that enable_exit_editor_button uses and returns the
    /// view state to StageEditor.
    /// </summary>
    internal void clear_exit_editor_button()
    {
        EditorViewManager.ClearExitStyleButton("结束路径编辑", true);
        EditorViewManager.SetActiveNewState(EditorViewState.StageEditor);
        EditorViewManager.SetButtonStateDirty();
    }

    private void enable_exit_editor_button()
    {
        EditorViewManager.EnableExitStyleButton("结束路径编辑", disableButtonClickCallback, "view-exit-canvaslayout");
    }

    #endregion

    #region 静态方法


    public Vector2Int Size => new Vector2Int(180, 46);

    private Texture2D guiBackground;

    /// <summary>
    /// Builds a fresh style on every call and draws the usage hint, then the length and time
    /// estimate.
    /// </summary>
    public void onGUI()
    {
        m_curStyle = new GUIStyle();
        m_curStyle.alignment = TextAnchor.MiddleCenter;
        m_curStyle.clipping = TextClipping.Overflow;
        m_curStyle.normal.background = guiBackground;
        m_curStyle.normal.textColor = Color.white;

        GUILayout.Label($"鼠标<b>左键</b>快速添加\n鼠标右键(空格)结束", m_curStyle);

        GUILayout.Label($"{GetTipsText()}", m_curStyle);
    }

    #endregion

    #region 单例调用接口

    public static RoleNaviPathLineRenderer RoleRenderer => Singleton.Renderer;

    /// <summary>
    /// Resolved on every access and null without an editor. The helpers that use ?. tolerate that;
    /// EditPath, PreviewPath, IndexOf and RoleRenderer do not.
    /// </summary>
    public static Editor3D_RolePath Singleton => VisionEditor.Editor?.Get<Editor3D_RolePath>();

    internal static int IndexOf(w2sRoleNavPointAgent obj) => Singleton.Renderer.IndexOf(obj);

    internal static void UpdateGrey()
    {
        Singleton?.Renderer.DrawGrey();
    }

    internal static void MarkAsSelected(w2sRoleNavPointAgent agent)
    {
        Singleton?.markAsSelected(agent);
    }

    internal static List<w2sRoleNavPointAgent> GetActivedAgents()
    {
        return new List<w2sRoleNavPointAgent>(Singleton?.Renderer.GetDrawnAgents());
    }

    internal static w2sRoleNavPointAgent GetDrawnAgent(RoleNaviPathKey flag) => Singleton?.Renderer.GetAgentByKey(flag);

    internal static void ClearPreviewPath(CharacterMotivate reference)
    {
        if (Singleton != null)
        {
            Singleton.lastSignedRole = null;
            Singleton.clearPreviewPath(reference);
        }
    }

    public static void EditPath(CharacterBehaviour ctrl, CharacterMotivate path, Action<CharacterMotivate> callback)
    {
        Singleton.lastSignedRole = ctrl;
        Singleton.editPath(ctrl, path, callback );
    }

    internal static void PreviewPath(CharacterMotivate reference,CharacterBehaviour owner)
    {
        Singleton.lastSignedRole = owner;
        Singleton.previewPath(reference);
    }

    #endregion
}
