/*
 * Trims a RoleNaviPath_2_0 to a time window. Each cut time that falls strictly inside the path
 * gets a new key interpolated from its neighbours, and the keys are re-sorted after each insert.
 * Keys outside the window are then removed, so the first and last remaining keys mark the new
 * start and end.
 */
using System;
using UnityEngine;

namespace Vision.MovieDirector.Role.AI
{
    internal static class RoleNaviPath_2_0_Editor
    {
        /// <summary>
        /// 裁切
        /// </summary>
        /// <param name="begin">开始时间(相对路径上的)</param>
        /// <param name="end">结束时间(相对路径上的)</param>
        internal static void CutTo(this RoleNaviPath_2_0 role, float begin, float end)
        {
            // A window that misses the path entirely is rejected before any key changes.
            if (begin > role.end || end < role.start) { Debug.LogError("没有发生交集, 这是不正确的...\n无法对Path进行裁切"); return; }

            Action<float> addToO = (value) =>
            {
                RoleNaviPathKey forward = null;
                RoleNaviPathKey behind = null;

                foreach (var item in role.Keys)
                {
                    // Keys at exactly the cut time count as behind, so a cut on an existing key
                    // keeps that key as the boundary.
                    if (item.time < value)
                    {
                        // forward ends as the latest key before the cut, and behind as the
                        // earliest key at or after it.
                        if (forward == null || forward.time < item.time)
                            forward = item;
                    }
                    else
                    {
                        if (behind == null || behind.time > item.time)
                            behind = item;
                    }
                }


                if (behind != null && behind.time == value)
                    return;

                if (forward == null || behind == null)
                {
                    Debug.LogError("无法找到正常的边界...\n无法对Path进行裁切");
                    return;
                }


                float betweenTimeLength = behind.time - forward.time;
                float timeLength = value - forward.time;

                if (betweenTimeLength <= 0 || betweenTimeLength < timeLength)
                { Debug.LogError("两个步程之间的距离为0,或者裁切标签不在范围之间,这是不正确的"); return; }

                // For example, keys at 2 and 6 with a cut at 3 give p = 1/4, so the new key sits a
                // quarter of the way from forward to behind.
                float p = timeLength / betweenTimeLength;
                //lerp

                Vector3 pos = (behind.position - forward.position) * p + forward.position;
                // Rotation is not interpolated; the new key copies the earlier key's rotation.
                Quaternion quaternio = forward.rotation;

                role.Keys.Add(new RoleNaviPathKey()
                {
                    time = value,
                    position = pos,
                    rotation = quaternio,
                });
                role.Keys.Sort(new sortRoleKeyByTime());
            };

            if (role.start < begin)
            {
                addToO(begin);
            }

            if (role.end > end)
            {
                addToO(end);
            }

            // This runs after both inserts, and only keys strictly outside the window are dropped,
            // so the new boundary keys at begin and end survive.
            role.Keys.RemoveAll(k => k.time < begin || k.time > end);

        }
    }
}
