/*
 * Describes one waypoint whose position lives on a scene Transform, created on first access under
 * a shared root object, and whose Prior link chains it to the waypoint before it. Length is the
 * straight-line distance to Prior, and LengthTotal adds those lengths recursively back to the
 * first point, so each read walks the whole chain.
 */
using UnityEngine;
using LitJson;
using System;

namespace Vision.MovieDirector.Role.AI
{
    /// <summary>
    /// 路径方程的关键点
    /// </summary>
    [Obsolete("不规范的使用方式", true)]
    public class RoleNaviPathPoint
    {
        //本质上数据交由ReferenceFlag处理,此字段冗余
        private Vector3 m_Position;

        public Vector3 Point
        {
            // Reading ReferenceFlag creates a flag when none exists, so this read normally takes
            // the Transform's current position and caches it.
            get 
            {
                if (ReferenceFlag != null)
                {
                    m_Position = ReferenceFlag.transform.position;
                }
                return m_Position; 
            }
            set 
            {
                m_Position = value;
                if (ReferenceFlag != null)
                {
                    ReferenceFlag.transform.position = value;
                }
            }
        }

        /// <summary>
        /// Connection points sit 0.125 units above the waypoint.
        /// </summary>
        private static readonly Vector3 offset = new Vector3( 0, 0.125f, 0);
        public Vector3 WayConnectPoint => Point + offset;

        [Ignore]
        public Transform ReferenceFlag
        {
            get
            {
                // Unity's null check also treats a destroyed Transform as missing, so in that case
                // a new flag is made at the cached position.
                if (referenceFlagTransform == null)
                {
                    GameObject flag = new GameObject("empty");

                    referenceFlagTransform = flag.transform;

                    // The root is static and shared by all waypoints; it is created once, at the
                    // origin, with no rotation and unit scale.
                    if (!waypointRoot)
                    {
                        waypointRoot = new GameObject("[way point root]").transform;
                        waypointRoot.transform.position = Vector3.zero;
                        waypointRoot.eulerAngles = Vector3.zero;
                        waypointRoot.localScale = Vector3.one;
                    }
                    referenceFlagTransform.SetParent(waypointRoot);
                    referenceFlagTransform.position = m_Position;
                }
                return referenceFlagTransform;
            }
            set 
            {
                referenceFlagTransform = value;
            }
        }
        private static Transform waypointRoot;

        private Transform referenceFlagTransform;

        public RoleNaviPathPoint Prior;

        public float Length
        {
            get 
            {
                if (Prior != null)
                {
                    return Vector3.Distance(Point, Prior.Point);
                }
                return 0;
            }
        }

        public float LengthTotal
        {
            get 
            {
                if (Prior != null)
                {
                    return Length + Prior.LengthTotal;
                }
                return 0;
            }
        }
        public RoleNaviPathPoint()
        {

        }
    }
}
