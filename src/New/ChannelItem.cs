/*
 * A draggable UI item that sits horizontally in a Channel. A drag moves it only along x, and
 * TryClampX limits that x according to what the Channel reports. After each drag step the item
 * joins the last active container of its parent AutoLayoutContentGroup. Every frame, Update eases
 * any vertical offset back to zero. JoinChannel records the channel, and QuitChannel tells the old
 * channel to drop the item before clearing it.
 */
namespace New
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class ChannelItem : ContentUGUI
    {
        private const float TweenSpeed = 85f;
        private AutoLayoutContentGroup m_Group;
        public Channel Channel { get; private set; }
        private float downx;

        public float left
        {
            get
            {
                return Rect.anchoredPosition.x;
            }
        }
        /// <summary>
        /// Searched in the parents on first use and then cached; if no group is found it stays null
        /// and is searched for again on the next access.
        /// </summary>
        protected AutoLayoutContentGroup Group
        {
            get
            {
                if (m_Group == null)
                {
                    m_Group = GetComponentInParent<AutoLayoutContentGroup>();
                }
                return m_Group;
            }
        }
        public float right
        {
            get
            {
                return Rect.anchoredPosition.x + Rect.sizeDelta.x;
            }
        }

        protected virtual void Update()
        {
            SmothAnimate();
        }
        public override void OnPointerDown(PointerEventData eventData)
        {
            downx = Rect.anchoredPosition.x;
            base.OnPointerDown(eventData);
        }

        /// <summary>
        /// Half-open range: a value equal to left is outside and one equal to right is inside. With
        /// left 10 and width 40, 10 gives false and 50 gives true.
        /// </summary>
        public bool InRectangle(float value)
        {
            return value > left && value <= right;
        }
        /// <summary>
        /// True as soon as any value is inside; no values gives false.
        /// </summary>
        public bool InRectangle(params float[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                if (InRectangle(values[i]))
                {
                    return true;
                }
            }

            return false;
        }

        private void SmothAnimate()
        {
            Vector2 p = Rect.anchoredPosition;
            if (p.y != 0)
            {
                // The factor is 85 × 0.325 = 27.625 per second, about 0.46 at 60 fps, so each
                // frame removes nearly half the remaining offset; Mathf.Lerp clamps the factor at
                // 1, so a long frame snaps straight to 0.
                p.y = Mathf.Lerp(p.y, 0, TweenSpeed * 0.325f * Time.deltaTime);
                // Lerp only approaches 0, so small remainders are snapped to end the easing.
                if (Mathf.Abs(p.y) < 0.05f)
                {
                    p.y = 0;
                }
                Rect.anchoredPosition = p;
            }
        }

        public override void OnDrag(PointerEventData eventData)
        {
            Vector2 originP = Rect.anchoredPosition;
            base.OnDrag(eventData);
            Vector2 p = Rect.anchoredPosition;
            // Restores the y from before the base drag, so dragging moves the item horizontally
            // only.
            p.y = originP.y;

            p = TryClampX(p, originP.x);

            // clamp
            Rect.anchoredPosition = p;

            TestDropGroup();
        }

        private Vector2 TryClampX(Vector2 p, float originx)
        {
            // When the channel accepts the item, the only limit is that x cannot go below 0.
            if (Channel.AllowDrop(this))
            {
                p.x = Mathf.Clamp(p.x, 0, float.PositiveInfinity);
                return p;
            }

            ChannelItem prev;

            Channel.CrossLeft(this, out prev);

            ChannelItem next;

            Channel.CrossRight(this, out next);

            // If both lookups report an item, the x from before this drag step is kept.
            if (prev && next)
            {
                p.x = originx;
                return p;
            }

            Debug.Log((bool)prev + " " + (bool)next);
            if (prev)
            {
                // Places the item's left edge on the previous item's right edge.
                p.x = prev.right;
                return p;
            }

            if (next)
            {
                // Places the item's right edge on the next item's left edge; next.left 200 and
                // width 50 give x 150.
                p.x = next.left - Rect.sizeDelta.x;
                return p;
            }

            p.x = originx;
            return p;
        }

        /// <summary>
        /// True only for a non-null channel that differs from the current one.
        /// </summary>
        internal bool AllowTest(Channel channel)
        {
            return channel != null && channel != Channel;
        }

        internal void QuitChannel()
        {
            this.Channel?.Quit(this);
            this.Channel = null;
        }

        /// <summary>
        /// Only stores the reference; it does not leave the previous channel.
        /// </summary>
        internal void JoinChannel(Channel channel)
        {
            this.Channel = channel;
        }

        internal void TestDropGroup()
        {
            // Null when no group is above the item, and then nothing is joined.
            ContainerUGUI lastChannelRow = Group?.GetLastActive();
            if (lastChannelRow != null)
            {
                lastChannelRow.Join(this);
            }
        }
    }
}
