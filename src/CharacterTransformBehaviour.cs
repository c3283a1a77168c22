/*
 * Holds the character's movement paths and hands seeking and instant placement to a
 * NormalTransformAnimate built for this character. Lookup takes the first path whose inclusive
 * range covers a time. Edits either move the nearest key of that path or, outside any path, change
 * the character's default transform. An in-place turn is stored as a zero-length path with two
 * keys.
 */
using UnityEngine;
using Vision.MovieDirector.Role.AI;

/// <summary>
/// 角色的移动模块：片段是移动路径（CharacterMotivate），播放时由 NormalTransformAnimate 沿路径摆放角色。
/// </summary>
public class CharacterTransformBehaviour : CharacterBehaviourComponent<CharacterMotivate>
{
    NormalTransformAnimate animate;

    protected override void onInitialized()
    {
        animate = new NormalTransformAnimate(ctrl);
        animate.SetCtrl(this);
    }

    public override void Seek(float time)
    {
        animate.Seek(time);
    }

    internal void Flash(Vector3 position, Quaternion rotation)
    {
        animate.Flash(position, rotation);
    }

    /// <summary>
    /// 列表中第一条时间范围（含两端）包含 time 的路径，没有则为 null。
    /// </summary>
    internal CharacterMotivate GetPathData(float time)
    {
        // Inclusive at both ends, and paths without keys are skipped, so a path from 2 to 5 still
        // matches at exactly 5.
        return GetList().Find(p => p.Keys.Count > 0 && p.start <= time && p.end >= time);
    }

    internal void Remove(CharacterMotivate path)
    {
        if (GetList().Remove(path))
        {
            SetDirty();
        }
    }

    /// <summary>
    /// time 处能否编辑路径：有路径覆盖 time 时编辑它，否则在 time 新建一条，新路径须在录制长度之内开始。
    /// </summary>
    internal bool CanEditAt(float time)
    {
        return GetPathData(time) != null || (time >= 0 && time < Player.CaptureMaxLength);
    }

    /// <summary>
    /// 没有移动路径时角色的位置就是默认位置，可以直接拖动；有路径时位置由路径决定。
    /// </summary>
    internal bool CanDragMovePosition()
    {
        return GetList().Count == 0;
    }

    /// <summary>
    /// 拖动放置结束后，把角色现在的位置记到当前时间上。
    /// </summary>
    internal void AsignNewPosition()
    {
        UpdateRoleData(Player.Time.time, ctrl.transform);
    }

    /// <summary>
    /// 把 target 的位置和朝向写到 time 处：有路径覆盖 time 时改离 time 最近的路标，否则改默认位置。
    /// </summary>
    internal void UpdateRoleData(float time, Transform target)
    {
        var path = GetPathData(time);
        if (path == null)
        {
            ctrl.SetDefaultTransform(target.position, target.rotation);
            return;
        }
        // Picks the key closest in time; on a tie, the earlier key in the list stays because the
        // comparison is strict.
        var key = path.Keys[0];
        foreach (var k in path.Keys)
        {
            if (Mathf.Abs(k.time - time) < Mathf.Abs(key.time - time))
            {
                key = k;
            }
        }
        key.position = target.position;
        key.rotation = target.rotation;
        // Only the path version is bumped, but that still changes ComputeVersion, so the file is
        // rewritten on save.
        path.version++;
    }

    /// <summary>
    /// 在 time 原地转身：一条两个路标都在 time 的转向路径，time 之前朝 from，之后朝 to。
    /// </summary>
    internal void AddRotate(float time, Quaternion from, Quaternion to)
    {
        // Both keys share the current position and the same time, so the character turns without
        // moving.
        var position = ctrl.transform.position;
        var rotate = new CharacterMotivate { Type = NaviType.NaviRotate };
        rotate.Keys.Add(new RoleNaviPathKey { time = time, position = position, rotation = from });
        rotate.Keys.Add(new RoleNaviPathKey { time = time, position = position, rotation = to });
        GetList().Add(rotate);
        SetDirty();
    }
}
