/*
 * Models a path as a list of points, each linked to the point added before it, so any point can
 * report the cumulative distance up to it. A progress value from 0 to 1 becomes a distance along
 * the whole path, the points on either side are found, and position is interpolated linearly
 * between them. Rotation comes from turning the earlier point's transform towards the later one.
 * The class is marked obsolete as an error, so any use of it fails to compile.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vision.MovieDirector.Role.AI
{
    [Obsolete("不规范的使用方式", true)]
    public class RoleNaviPath
    {
        /// <summary>
        /// 表征路径点的点位
        /// </summary>
        public List<RoleNaviPathPoint> m_Points;

        /// <summary>
        /// Holds the most recently added point so each new point can link back to it; GetPositionAt
        /// and GetRotationAt read the total length from it.
        /// </summary>
        private RoleNaviPathPoint lastOne;

        public int Count => m_Points.Count;

        public RoleNaviPathPoint this[int index] => m_Points[index];

        public RoleNaviPath()
        {
            m_Points = new List<RoleNaviPathPoint>();
        }

        /// <summary>
        /// 添加路径
        /// </summary>
        public void AddPath(Transform flag)
        {
            // Linking to the previous last point builds the chain that LengthTotal walks; the
            // first point gets a null Prior and so a total of 0.
            lastOne = new RoleNaviPathPoint()
            {
                ReferenceFlag = flag,
                Prior = this.lastOne
            };

            m_Points.Add(lastOne);
        }

        internal void Show()
        {
            for (int i = 0; i < m_Points.Count; i++)
                m_Points[i].ReferenceFlag?.gameObject.SetActive(true);
        }

        internal void Hide()
        {
            for (int i = 0; i < m_Points.Count; i++)
                m_Points[i].ReferenceFlag?.gameObject.SetActive(false);
        }

        /// <summary>
        /// 获取最后一个点位
        /// </summary>
        internal RoleNaviPathPoint GetLastPoint()
        {
            if (m_Points.Count > 0)
                return m_Points[m_Points.Count - 1];
            return null;
        }

        internal Vector3 GetTransformLast(out Quaternion rotation)
        {
            rotation = Quaternion.identity;
            if (m_Points.Count == 1)
            {
                return GetLastPoint().Point;
            }
            else if (m_Points.Count >= 2)
            {
                //转向
                var lastPoint = m_Points[m_Points.Count - 1];
                var ReplacePoint = m_Points[m_Points.Count - 2];
                // LookAt turns the second-to-last waypoint's own transform, so calling this
                // changes that object in the scene.
                ReplacePoint.ReferenceFlag.LookAt(lastPoint.ReferenceFlag);
                rotation = ReplacePoint.ReferenceFlag.transform.rotation;
                return lastPoint.Point;
            }
            // With no points, the result is the zero vector with identity rotation.
            return default;
        }

        /// <summary>
        /// 根据进度对位置进行更新
        /// </summary>
        /// <param name="process">进度，应当在0-1之间</param>
        /// <returns></returns>
        internal Vector3 GetTransform(float process, out Quaternion rotation)
        {
            rotation = Quaternion.identity;
            tryOutPoints(process, out var totalDis, out var Start, out var End);

            if (Start != null && End != null)
            {
                // This is the fraction of End's segment already covered: with Start at total 4, an
                // End segment of length 2 and a distance of 5, dis is 0.5, halfway from Start to
                // End.
                var dis = (totalDis - Start.LengthTotal) / End.Length;
                dis = Mathf.Clamp01(dis);
                //转向
                Start.ReferenceFlag.LookAt(End.ReferenceFlag);
                Vector3 v = Start.ReferenceFlag.eulerAngles;
                // Only yaw is kept, so the rotation turns about the vertical axis and never tilts.
                v.x = 0;
                v.z = 0;
                Start.ReferenceFlag.eulerAngles = v;

                rotation = Start.ReferenceFlag.transform.rotation;
                return (End.Point - Start.Point) * dis + Start.Point;
            }
            return default;
        }

        private void tryOutPoints(float process, out float totalDis, out RoleNaviPathPoint start, out RoleNaviPathPoint end)
        {
            // The target distance is progress times the last point's cumulative length; with a
            // total of 10 and progress 0.3, it is 3.
            totalDis = process * this[Count - 1].LengthTotal;
            start = null;
            end = null;
            for (int i = 0; i < m_Points.Count; i++)
            {
                // start ends as the last point strictly before the distance, and end as the first
                // point strictly beyond it; at progress 0 no start is found and at progress 1 no
                // end is found, so callers fall back to their defaults.
                if (m_Points[i].LengthTotal < totalDis) start = m_Points[i];
                if (end == null && m_Points[i].LengthTotal > totalDis) end = m_Points[i];
            }
        }

        /// <summary>
        /// 根据进度返回对应的位置
        /// </summary>
        internal Vector3 GetPositionAt(float process)
        {
            // This is the same search as tryOutPoints, but the total length comes from lastOne
            // rather than from the last list entry.
            float dis = process * lastOne.LengthTotal;

            RoleNaviPathPoint path1 = null;
            RoleNaviPathPoint path2 = null;
            for (int i = 0; i < m_Points.Count; i++)
            {
                if (m_Points[i].LengthTotal < dis) path1 = m_Points[i];
                if (path2 == null && m_Points[i].LengthTotal > dis) path2 = m_Points[i];
            }

            if (path1 != null && path2 != null)
            {
                var lerpDis = (dis - path1.LengthTotal) / path2.Length;
                lerpDis = Mathf.Clamp01(lerpDis);
                return (path2.Point - path1.Point) * lerpDis + path1.Point;
            }
            return default;
        }

        internal void UpdateOrInsert(float p, Transform transform)
        {
            tryOutPoints(p, out var totalDis, out var start, out var end);
        }

        /// <summary>
        /// 根据进度返回对应的朝向
        /// </summary>
        internal Quaternion GetRotationAt(float process)
        {
            float dis = process * lastOne.LengthTotal;

            RoleNaviPathPoint path1 = null;
            RoleNaviPathPoint path2 = null;
            for (int i = 0; i < m_Points.Count; i++)
            {
                if (m_Points[i].LengthTotal < dis) path1 = m_Points[i];
                if (path2 == null && m_Points[i].LengthTotal > dis) path2 = m_Points[i];
            }

            if (path1 != null && path2 != null)
            {
                // As in GetTransform, the earlier point's transform is turned in the scene and
                // flattened to yaw before its rotation is read.
                path1.ReferenceFlag.LookAt(path2.ReferenceFlag);
                Vector3 v = path1.ReferenceFlag.eulerAngles;
                v.x = 0;
                v.z = 0;
                path1.ReferenceFlag.eulerAngles = v;
                return path1.ReferenceFlag.rotation;
            }
            return Quaternion.identity;
        }

    }
}
