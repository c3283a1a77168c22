/*
 * Defines a timed path: RoleNaviPath_2_0 is a ClipRange whose start and end are read from and
 * written to the times of its first and last keys, and each key holds a time, position and
 * rotation. sortRoleKeyByTime orders keys by ascending time, which is the order the start and end
 * properties rely on.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vision.MovieDirector.Role.AI
{
    /// <summary>
    /// 移动任务路径点序列
    /// </summary>
    public class RoleNaviPath_2_0 : ClipRange
    {
        public NaviType Type;

        /// <summary>
        /// 关键点
        /// </summary>
        public List<RoleNaviPathKey> Keys = new List<RoleNaviPathKey>();
        /// <summary>
        /// 是否本地的
        /// </summary>
        public bool isLocal;

        [Ignore]
        public RoleNaviPathKey this[int index] => Keys[index];

        /// <summary>
        /// 这个时间是相对的
        /// </summary>
        [Ignore]
        public override float end
        {
            get
            {
                // With no keys, the getter logs an error and reports 0 instead of indexing the
                // list.
                if(Count > 0)
                {
                    return this[Count - 1].time;
                }

                Debug.LogError("这是个不正确的数值");

                return 0;
            }
            set => this[Count - 1].time = value;
        }

        /// <summary>
        /// 这个时间是相对的
        /// </summary>
        [Ignore]
        public override float start
        {
            get
            {
                return this[0].time;
            }
            set => this[0].time = value;
        }

        private void sortKeys()
        {
            // Zero or one key is already in order, so the sort is skipped.
            if (Keys.Count > 1)
            {
                Keys.Sort(new sortRoleKeyByTime());
            }
        }

        [Ignore]
        public int Count => Keys.Count;

    }
    internal class sortRoleKeyByTime : IComparer<RoleNaviPathKey>
    {
        public int Compare(RoleNaviPathKey x, RoleNaviPathKey y)
        {
            return x.time.CompareTo(y.time);
        }
    }


    public class RoleNaviPathKey
    {
        public float time;
        public Vector3 position;
        public Quaternion rotation;
    }

}
