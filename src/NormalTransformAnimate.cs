/*
 * Places a character along its navigation data for a given time. Seek takes the first
 * CharacterMotivate whose window holds the time, sorts a copy of its keys and moves linearly
 * between the two keys around the time, facing the direction of travel. Outside every window it
 * jumps to the last key of the latest finished motive, else to the first key of the earliest
 * motive, or to the default position if there are none. wayPoints come from the behaviour given to
 * SetCtrl, and the helpers sort that list in place.
 */
using System.Collections.Generic;
using UnityEngine;
using Vision.MovieDirector.Role.AI;
/// <summary>
/// 角色的导航
/// </summary>
public class NormalTransformAnimate : IPlayableObject
{
    CharacterBehaviour character;
    public Transform target { get => character?.transform; }
    public List<CharacterMotivate> wayPoints { get => ctrl?.GetList(); }
    CharacterTransformBehaviour ctrl;
    public bool KeepStand = true;
    public NormalTransformAnimate(CharacterBehaviour characterBehaviour)
    {
        this.character = characterBehaviour;
    }
    public void Prepare()
    {
    }

    public void QuitPlay()
    {
    }

    public void Seek(float time)
    {

        if (!character)
        {
            Debug.LogError("NOT Character , connot continue");
            return;
        }

        if (!tryGetPathData(time, out var pathdata))
        {
            TryFindLastMathKeyUpdateLocation(time);
            return;
        }

        List<RoleNaviPathKey> keys = new List<RoleNaviPathKey>(pathdata.Keys);
        if (keys.Count == 0) { 
            return;
        }
        keys.Sort((a, b) => { return a.time.CompareTo(b.time); });

        int IndexOfLessPart = 0;
        RoleNaviPathKey keyframe;
        // Finds the last key with time at or before the given time; if every key is later, the
        // index stays 0. E.g. keys 1, 3, 5 and time 4 pick 3, then 5, with proc 0.5.
        for (int i = 0; i < keys.Count; i++)
        {
            if (keys[i].time > time)
            { break; } IndexOfLessPart = i;
        }

        keyframe = keys[IndexOfLessPart];

        // Past the last key, the character snaps to that key's position and rotation.
        if (!(IndexOfLessPart + 1 < keys.Count))
        {
            Flash(keyframe.position, keyframe.rotation);
            return;
        }

        RoleNaviPathKey nextKeyFrame = keys[IndexOfLessPart + 1];
        float gapOfTime = nextKeyFrame.time - keyframe.time;
        float proc = (time - keyframe.time) / gapOfTime;

        // The clamp keeps a time before the first key at that key instead of extrapolating
        // backwards.
        proc = Mathf.Clamp01(proc);
        Vector3 towards = nextKeyFrame.position - keyframe.position;
        target.forward = towards.normalized;
        target.position = keyframe.position + towards * proc;

        if (KeepStand)
        {
            Vector3 euleran = target.eulerAngles;
            target.eulerAngles = new Vector3(0, euleran.y, 0);
        }
    }

    private bool tryGetPathData(float time, out CharacterMotivate pathdata)
    {
        pathdata = null;
        // The first motive in list order whose inclusive window holds the time wins.
        foreach (var item in wayPoints)
        {
            if (item.start <= time && item.end >= time)
            {
                pathdata = item;
                return true;
            }
        }
        return false;
    }

    private bool TryFindLastMathKeyUpdateLocation(float time)
    {

        if (wayPoints == null || wayPoints.Count == 0)
        {
            character.SeekDefaultPosition(); return false;
        }

        if (TryFindLastPathKey(time, out var defData))
        {
            if (defData.Keys.Count > 0)
            {
                RoleNaviPathKey def = defData.Keys[defData.Keys.Count - 1];
                Flash(def.position, def.rotation); return true;
            }

        }
        else
        {
            if (TryFindFirstKey(out var key))
            {
                if (key.Keys.Count > 0)
                {
                    RoleNaviPathKey def = key.Keys[0];
                    Flash(def.position, def.rotation); return true;
                }
            }
        }
        return false;
    }

    public bool TryFindLastPathKey(float time, out CharacterMotivate path)
    {
        path = null;
        SortNaviKeysBytime();

        List<CharacterMotivate> temp = new List<CharacterMotivate>(wayPoints);
        // Only motives ending at or before the time stay; after sorting by start, the last of them
        // is the latest-starting finished one.
        temp.RemoveAll(item => item.end > time);
        if (temp.Count > 0)
        {
            CharacterMotivate last = temp[temp.Count - 1];
            if (last.Keys.Count > 0)
            {path = last; return true;}
        }

        return false;
    }

    private void SortNaviKeysBytime()
    {
        wayPoints.Sort((a, b) => { return a.start.CompareTo(b.start); });
    }

    private bool TryFindFirstKey(out CharacterMotivate key)
    {
        SortNaviKeysBytime();
        if (wayPoints.Count > 0)
        {
            key = wayPoints[0];
            return true;
        }
        key = null;
        return false;
    }

    internal void Flash(Vector3 pos, Quaternion qater)
    {
        target.position = pos;
        target.rotation = qater;
    }

    internal void SetCtrl(CharacterTransformBehaviour behaviour)
    {
        ctrl = behaviour;
    }
} // !NormalTransformAnimate;
