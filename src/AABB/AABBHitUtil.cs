/*
 * Models one-dimensional intervals on the x axis as a start plus a length, and tests a sweep
 * between two coordinates against a target interval. FixValue turns a negative length positive and
 * moves start down, so start becomes the low edge. TestHit builds an interval from the sweep's
 * endpoints and reports a hit when an endpoint of either interval lies strictly inside the other.
 * On a hit it snaps the result to the target edge the sweep meets first.
 */
using UnityEngine;

namespace AABB
{
    public class HitTest
    {
        /// <summary>
        /// position stays at to when nothing is hit. Example: from 0 to 10 against start 4, length
        /// 2 hits at 4. From 10 to 0 hits at 6, the target's End.
        /// </summary>
        public static bool TestHit(float from, float to, Object target, out float position)
        {
            position = to;

            Object obj = new Object(from, to);

            if (target.Containes(obj) || obj.Containes(target))
            {
                // Normalizes the target so that start and End are its low and high edges before
                // one of them is returned.
                target.FixValue();
                if (from > to)
                {

                    position = target.End;
                }
                else
                {
                    position = target.start;

                }


                return true;
            }


            return false;

        }
    }
    public class Object
    {
        public float start;
        public float length;

        public Object(float start, float end)
        {
            this.start = start;
            // End must be set after start, because its setter stores length relative to the
            // current start.
            End = end;

            FixValue();
        }

        public Object(RectTransform rect)
        {
            start = rect.anchoredPosition.x;
            length = rect.rect.width;
        }

        public bool ContainsPoints(params float[] p)
        {
            for (int i = 0; i < p.Length; i++)
            {
                // Bounds are exclusive, so a point lying exactly on an edge does not count as
                // inside.
                if (p[i] > start && p[i] < End)
                {
                    return true;
                }
            }
            return false;
        }

        public bool Containes(Object obj)
        {
            return ContainsPoints(obj.start, obj.End);
        }

        public bool ContainsPoint(float p)
        {
            FixValue();
            return p > start && p < End;
        }

        public float End
        {
            get
            {
                return start + length;
            }
            set
            {
                length = value - start;
            }
        }

        public void FixValue()
        {
            if (length < 0)
            {
                length = -length;
                start -= length;
            }
        }

        public static implicit operator Object(TimelineEditorable_Clip clip)
        {
            return new Object(clip.position.x, clip.position.x + clip.Size.x);
        }
    }
}
