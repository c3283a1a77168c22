/*
 * Keeps an ordered list of clips in which each clip stores only its gap after the previous clip's
 * end, so absolute times come from walking the Prior links. The list order and the Prior/Next
 * links are updated together on every insert and removal. Inserting at a time finds the
 * neighbouring clips and places the new clip in the gap between them. When there is room, the
 * following clip's gap is reduced so that clip stays where it was; on overlap the override option
 * decides whether earlier clips are pulled back, the new clip is shrunk, or the insert fails.
 * Removing a clip folds its gap and length into the next clip's gap.
 */
using System.Collections.Generic;


public class TimeChannel
{
    protected List<TimeChannelClip> m_clips;

    public int Count
    {
        get
        {
            return m_clips.Count;
        }
    }

    public TimeChannel()
    {
        m_clips = new List<TimeChannelClip>();
    }

    /// <summary>
    /// Appends and links to the current last clip. clip.Offset is kept as given, so it counts as
    /// the gap after that clip's end.
    /// </summary>
    public void AddClip(TimeChannelClip clip)
    {
        if (m_clips.Count > 0)
        {
            m_clips[m_clips.Count - 1].Next = clip;
            clip.Prior = m_clips[m_clips.Count - 1];
        }
        m_clips.Add(clip);
    }

    /// <summary>
    /// Places a clip at time plus its own Offset. When there is room, clips after it do not move;
    /// on overlap the option decides what gives way. Returns false when the clip is not inserted.
    /// </summary>
    public bool AddClip(TimeChannelClip clip, float time, TimeChannelClipOverrideOptions option = TimeChannelClipOverrideOptions.None)
    {
        TimeChannelClip prior = null;
        TimeChannelClip next = null;
        int index = 0;
        // clipTime is the requested absolute start; the loop leaves prior as the clip just before
        // the first one ending at or after it.
        float clipTime = clip.Offset + time;

        for (int i = 0; i < m_clips.Count; i++)
        {
            if (m_clips[i].End >= clipTime)
            {
                break;
            }
            prior = m_clips[i];
        }

        // No clip ends before clipTime, so the new clip goes first and its Offset is its absolute
        // start.
        if (prior == null)
        {
            // no prior clip
            for (int i = 0; i < m_clips.Count; i++)
            {
                if (m_clips[i].End >= clipTime)
                {
                    next = m_clips[i];
                    break;
                }
            }

            clip.Offset = clipTime;
            if (next == null)
            {
                // no prior and no next
                m_clips.Add(clip);
                return true;
            }

            index = m_clips.IndexOf(next);

            if (clip.End < next.Start)
            {
                // fill in at the beginning
                m_clips.Insert(index, clip);
                clip.Next = next;
                next.Prior = clip;
                // update
                next.Offset -= clip.End;
                return true;
            }

            // The clip would overlap next but fits in the space before it, so it is shifted left
            // to end exactly at next's start. Next at 5 and length 3 put the clip at 2–5 and
            // next.Offset at 0.
            if (next.Offset >= clip.Length)
            {
                clip.Offset = next.Offset - clip.Length;
                // fill in at the beginning
                m_clips.Insert(index, clip);
                clip.Next = next;
                next.Prior = clip;
                // update
                next.Offset -= clip.End;
                return true;
            }


            // Not enough room before next: None, Free, NextFirst and BothNextPriorKeepSafe give
            // up, while the force options ask next to give way.
            switch (option)
            {
                case TimeChannelClipOverrideOptions.None:
                case TimeChannelClipOverrideOptions.Free:
                case TimeChannelClipOverrideOptions.NextFirst:
                case TimeChannelClipOverrideOptions.BothNextPriorKeepSafe:
                    // fail
                    return false;
                case TimeChannelClipOverrideOptions.CurrentFirst:
                case TimeChannelClipOverrideOptions.PriorFirst:
                case TimeChannelClipOverrideOptions.ForceAndKeepSize:
                    //override
                    clip.Offset = 0;
                    // needsToTrim is how far the clip overruns next's gap; any part that ForceMove
                    // returns unabsorbed fails the insert.
                    float needsToTrim = clip.Length - next.Offset;

                    needsToTrim = next.ForceMove(needsToTrim);
                    if (needsToTrim > 0)
                    {
                        return false;
                    }
                    next.Offset = 0;
                    clip.Offset = 0;
                    // fill in at the beginning
                    m_clips.Insert(index, clip);
                    clip.Next = next;
                    next.Prior = clip;
                    // update
                    return true;
                default:
                    TalbevikCor.Win32.MessageBox.ShowTopMost("插入位置空间不足,插入内容失败");
                    return false;
            }
        }

        // From here prior is the last clip ending before clipTime, and next is the clip linked
        // after it.
        next = prior.Next;
        // no next
        if (next == null)
        {
            clip.Offset = time - prior.End;
            clip.Prior = prior;
            prior.Next = clip;
            // The one-argument AddClip puts the clip at the end of the list and links it to the
            // list's last clip.
            AddClip(clip);
            return true;
        }

        index = m_clips.IndexOf(next);

        // clip.Offset becomes the gap from prior's end to the requested start.
        clip.Offset = clipTime - prior.End;
        if (clip.End + prior.End < next.Start)
        {
            // fill in at prior end
            m_clips.Insert(index, clip);
            clip.Prior = prior;
            prior.Next = clip;
            clip.Next = next;
            next.Prior = clip;
            // update
            next.Offset -= clip.Offset + clip.Length;
            return true;
        }

        // Packs the clip against next: a gap of 5 and length 3 give clip.Offset 2 and next.Offset
        // 0.
        if (next.Offset >= clip.Length)
        {
            clip.Offset = next.Offset - clip.Length;
            // fill in at prior end
            m_clips.Insert(index, clip);
            clip.Prior = prior;
            prior.Next = clip;
            clip.Next = next;
            next.Prior = clip;
            // update
            next.Offset -= clip.Offset + clip.Length;
            return true;
        }


        switch (option)
        {
            case TimeChannelClipOverrideOptions.None:
            case TimeChannelClipOverrideOptions.Free:
                // fail
                return false;
            // Next stays put while prior and earlier clips are pulled back by the shortfall, taken
            // from their gaps. Prior ending at 10 with Offset 3, next.Offset 1 and length 3 move
            // prior back by 2, so the clip runs 8–11 and ends at next's old start.
            case TimeChannelClipOverrideOptions.NextFirst:
                // that means current is prior

                if (prior.ForceMoveReverse(clip.Length - next.Offset) > 0)
                {
                    //need too much move
                    return false;
                }
                clip.Offset = 0;
                next.Offset = 0;

                m_clips.Insert(index, clip);
                prior.Next = clip;
                clip.Prior = prior;
                clip.Next = next;
                next.Prior = clip;
                return true;
            case TimeChannelClipOverrideOptions.BothNextPriorKeepSafe:
                // The clip is shrunk to next's gap through AcceptLength and packed between prior
                // and next with no gaps, so next does not move; a gap of zero or less fails.
                float availableLength = next.Offset;

                if (clip.AcceptLength(availableLength))
                {
                    //can shrink to insert
                    next.Offset = 0;
                    //fill in
                    clip.Offset = 0;
                    next.Offset = 0;

                    m_clips.Insert(index, clip);
                    prior.Next = clip;
                    clip.Prior = prior;
                    clip.Next = next;
                    next.Prior = clip;
                    return true;
                }

                return false;
            case TimeChannelClipOverrideOptions.CurrentFirst:
            case TimeChannelClipOverrideOptions.PriorFirst:
            case TimeChannelClipOverrideOptions.ForceAndKeepSize:
                //override
                clip.Offset = 0;
                // Same overrun check as for a clip inserted first: any remainder that ForceMove
                // cannot absorb fails the insert.
                float needsToTrim = clip.Length - next.Offset;

                needsToTrim = next.ForceMove(needsToTrim);
                if (needsToTrim > 0)
                {
                    return false;
                }

                next.Offset = 0;
                clip.Offset = 0;
                // fill in at prior end
                m_clips.Insert(index, clip);
                prior.Next = clip;
                clip.Prior = prior;
                clip.Next = next;
                next.Prior = clip;
                return true;
            default:
                TalbevikCor.Win32.MessageBox.ShowTopMost("插入位置空间不足,插入内容失败");
                return false;
        }
    }

    /// <summary>
    /// The following clip absorbs the removed clip's gap and length, so its absolute start is
    /// unchanged: a gap of 2 and length 3 add 5 to next.Offset. The neighbours are then linked to
    /// each other, and a clip not in the list gives false.
    /// </summary>
    public bool RemoveClip(TimeChannelClip clip)
    {
        if (m_clips.Contains(clip))
        {
            int index = m_clips.IndexOf(clip);

            if (index < m_clips.Count - 1)
            {
                // update next
                TimeChannelClip next = m_clips[index + 1];
                next.Offset += clip.Offset + clip.Length;
                // link prior
                if (index > 0)
                {
                    TimeChannelClip prior = m_clips[index - 1];
                    prior.Next = next;
                    next.Prior = prior;
                }
                else
                {
                    next.Prior = null;
                }
            }
            else if (index > 0)
            {
                m_clips[index - 1].Next = null;
            }
            return m_clips.Remove(clip);
        }
        return false;
    }
}

/// <summary>
/// A clip placed relative to its Prior: Offset is the gap after Prior's end, or the absolute start
/// when there is no Prior, and Length is the clip's own span, since End is Start plus Length.
/// </summary>
public class TimeChannelClip
{
    public TimeChannelClip Prior;
    public TimeChannelClip Next;
    /// <summary>
    /// distance to prior.end
    /// </summary>
    public float Offset;
    /// <summary>
    /// distance to next.start
    /// </summary>
    public float Length;

    public float Center
    {
        get
        {
            return (Start + End) * 0.5f;
        }
    }


    public float End
    {
        get
        {
            return Start + Length;
        }
    }

    /// <summary>
    /// Walks the whole Prior chain, so the cost grows with the number of earlier clips.
    /// </summary>
    public float Start
    {
        get
        {
            if (Prior == null)
            {
                return Offset;
            }

            return Prior.End + Offset;
        }
    }

    /// <summary>
    /// Moves the clip by the difference and takes the same amount from Next's gap, so later clips
    /// keep their places. Moving the centre from 5 to 7 adds 2 to Offset and subtracts 2 from
    /// Next.Offset.
    /// </summary>
    public void SetCenter(float value)
    {
        float x = value - Center;
        Offset += x;
        if (Next != null)
        {
            Next.Offset -= x;
        }
    }

    public void SetLength(float value)
    {
        Length = value;
    }

    /// <summary>
    /// Half-open: Start counts as inside, End does not.
    /// </summary>
    public bool InCtrl(float time)
    {
        return time >= Start && time < End;
    }

    internal float ForceMove(float needsToTrim)
    {
        return needsToTrim;
    }

    /// <summary>
    /// Takes the requested shift from this gap first, then from earlier gaps in turn; returns what
    /// is left unabsorbed, e.g. Offsets 2 and 1 with a request of 4 leave 1, and then no gap changes.
    /// </summary>
    internal float ForceMoveReverse(float v)
    {
        if (Offset >= v)
        {
            Offset -= v;
            return 0;
        }
        v -= Offset;
        if(Prior!=null)
        {
            v = Prior.ForceMoveReverse(v);
        }
        // This gap is zeroed only once earlier gaps have covered the remainder.
        if (v == 0) Offset = 0;
        return v;
    }

    /// <summary>
    /// Takes any positive spacing as the new Length, even one larger than before; zero or negative
    /// leaves Length unchanged and refuses.
    /// </summary>
    internal virtual bool AcceptLength(float availableSpacing)
    {
        if (availableSpacing > 0)
        {
            Length = availableSpacing;
            return true;
        }
        return false;
    }
}
