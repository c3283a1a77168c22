/*
 * Draws a preview of a character's movement path around one motion. DisplayMotion takes the path
 * keys of the motivate entries that overlap the motion, widened by one second on each side. It
 * interpolates extra points at the window edges and hands the time-sorted points to a
 * LineRenderer. It then places two markers at the motion's start and end times. One instance
 * stores itself statically in Start and hides itself; it becomes visible only through
 * DisplayMotion, and it hides again once the checker delegate returns true.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vision.MovieDirector.Role.AI;

public class TimelineCharacter_MotionPreview : RectMonoBehaviour {
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so GetInstance returns null before Start has run or
    /// after the object is destroyed.
    /// </summary>
    static TimelineCharacter_MotionPreview instance;

    [SerializeField] Transform agentFrom;
    [SerializeField] Transform agentTo;
    [SerializeField] LineRenderer line;

    /// <summary>
    /// Lifts the line points 0.1 units; the from and to markers are placed without this offset.
    /// </summary>
    private readonly Vector3 positionOffset= Vector3.up*0.1f;

    protected override void Start()
    {
        instance = this;
        Init();
        gameObject.SetActive(false);
    }

    protected override void OnDestroy()
    {
        instance = null;
    }

    Func<bool> checker;
    /// <summary>
    /// Runs only while the object is active; the delegate passed to DisplayMotion decides when the
    /// preview closes, for example when a motion stops being selected.
    /// </summary>
    private void Update()
    {
        if (checker()) {
            gameObject.SetActive(false);
        }
    }

    internal void Init() {

    }

    internal void DisplayMotion(CharacterMotion motion, CharacterBehaviour ctrl, Func<bool > p) {
        RunClear();
        // A missing controller or an empty path list hides the preview instead of drawing an empty
        // line.
        var all = ctrl?.TransCtrl.GetList();
        if (all == null || all.Count == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        // Widens the window by one second on each side: a motion from 3 to 5 keeps entries
        // overlapping 2 to 6.
        var min = motion.start - 1;
        var max = motion.end + 1;
        // Filters a copy, so RemoveAll does not shrink the controller's own list.
        var _slice = new List<CharacterMotivate>(all);
        _slice.RemoveAll((item) => {
            return item.start > max || item.end < min;
        });
        var times = ListPairs(_slice, min, max, out var f, out var t);
        // With fewer than two points it returns without changing visibility or checker.
        if (times.Length < 2)return;
        var grad = new Gradient();
        // The line is opaque at both ends and fully transparent between 10% and 90% of its length,
        // so mostly the ends of the path show.
        var colorKey = new GradientAlphaKey[] {
            new GradientAlphaKey() { time=0f,alpha=1f},
            new GradientAlphaKey() { time=0.1f,alpha=0f},
            new GradientAlphaKey() { time=0.9f,alpha=0f},
            new GradientAlphaKey() { time=1f,alpha=1f}
        };
        grad.alphaKeys = colorKey;
        line.colorGradient = grad;

        line.positionCount = times.Length;

        line.SetPositions(GetPositions(times));
        agentFrom.position = GetPosition(times, motion.start);
        agentTo.position = GetPosition(times, motion.end);
        gameObject.SetActive(true);
        checker = p;
    }

    struct pair {
        public float time;
        public Vector3 position;
    }
    /// <summary>
    /// Returns the position at time t by linear interpolation between the pair before t and the
    /// pair after it; the pairs must be sorted by time. Example: pairs at 2 s (0,0,0) and 4 s
    /// (2,0,0) with t = 3 give f = 0.5 and (1,0,0). A t before the first pair returns the first
    /// position, and a t past the last returns the last one.
    /// </summary>
    private Vector3 GetPosition(pair[] ks, float t) {
        int len = ks.Length;
        for (int i = 0; i < len; i++)
        {
            if (ks[i].time > t) {
                return ks[i].position;
            }
            if (ks[i].time == t)
            {
                return ks[i].position;
            }
            if (i + 1 < len)
            {
                var n = ks[i + 1];
                var nt = n.time;
                if(nt >= t)
                {
                    var ct = ks[i].time;
                    var seg = nt - ct;
                    // Two pairs with equal times give a zero segment, so interpolation is skipped
                    // and the loop moves on.
                    if (seg > 0)
                    {
                        var f = (t - ct) / seg;
                        return ks[i].position + (n.position - ks[i].position) * f;
                    }
                }
            }
        }
        return ks[len - 1].position;
    }
    private Vector3[] GetPositions(pair[] ks) {
        var v3s = new Vector3[ks.Length];
        for (int i = 0; i < ks.Length; i++)
        {
            v3s[i] = ks[i].position+positionOffset;
        }
        return v3s;
    }

    /// <summary>
    /// For each entry, keys inside [start, end] are copied as they are. A key before start that is
    /// followed by a key inside the window adds an interpolated point at start. A key after end
    /// that follows a key inside the window adds one at end. Example: keys at 1 s and 3 s with
    /// start 2 give p = 0.5, which adds the midpoint at time 2.
    /// </summary>
    private pair[] ListPairs(List<CharacterMotivate> flags, float start, float end,out Vector3 pfrom,out Vector3 pto) {
        var list = new List<pair>();
        var isok_min = false;
        var isok_max = false;
        pfrom = new Vector3();
        pto = new Vector3();
        foreach (var item in flags)
        {
            // Increments the entry's version counter and then sorts its Keys list in place; the
            // scan below needs the keys ordered by time.
            item.version++;
            item.Keys.Sort(sortKey);
            var keys = item.Keys;
            int klen = keys.Count;
            for (int i = 0; i < klen; i++)
            {
                var key = keys[i];
                if (key.time < start) {
                    if (i + 1 < klen) {
                        var nextkey = keys[i + 1];
                        // The bounds are strict: a next key exactly on start adds no boundary
                        // point here, but the inside branch adds it itself.
                        if (nextkey.time > start && nextkey.time < end) {
                            var lt = key.time;
                            var seg = nextkey.time - lt;
                            if (seg > 0) {
                                var p = (start - lt) / seg;
                                Vector3 position = (nextkey.position - key.position) * p + key.position;
                                list.Add(new pair() { time=start,position = position });
                                pfrom = position;
                                isok_min = true;
                            }
                        }
                    }
                    continue;
                }
                if (key.time >= start && key.time <= end)
                {
                    list.Add(new pair() { time = key.time, position = key.position });
                    continue;
                }
                if (key.time > end)
                {
                    if (i - 1 < 0)continue;
                    var lastkey = keys[i - 1];
                    if (lastkey.time > start && lastkey.time < end)
                    {
                        var lt = lastkey.time;
                        var nt = key.time;
                        var seg = nt - lt;
                        if (seg > 0)
                        {
                            // Fraction of the way from lastkey to key at end, as at start above.
                            var p = (end - lt) / seg;
                            Vector3 position = (key.position - lastkey.position) * p + lastkey.position;
                            list.Add(new pair() { time = end, position = position });
                            pto = position;
                            isok_max = true;
                        }
                    }
                    continue;
                }


            }

        }

        // When no boundary point was interpolated, from and to fall back to the first and last
        // points added, in insertion order before sorting.
        if (list.Count > 0)
        {
            if (isok_min == false) {
                pfrom = list[0].position;
            }
            if (isok_max == false)
            {
                pto = list[list.Count-1].position;
            }
        }
        // Points from several entries are merged, so they are sorted by time before GetPosition
        // and the line use them.
        list.Sort(sortItem);
        return list.ToArray();
    }
    int sortItem(pair x,pair y) {
        return x.time.CompareTo(y.time);
    }
    int sortKey(RoleNaviPathKey x, RoleNaviPathKey y) {
        
        return x.time.CompareTo(y.time);
    }

    private void RunClear() {

    }

    public static TimelineCharacter_MotionPreview GetInstance() {
        return instance;
    }
}
