/*
 * Keeps the current selection as one static list of SceneObjectScreen, created in the static
 * constructor, with extension methods to add, remove and test membership. Select adds without
 * checking, so selecting an object twice stores it twice, and one CancelSelect removes only one
 * copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Vision.MovieDirector
{
    public static class Selection
    {
        public static List<SceneObjectScreen> ScreenObjects { get; private set; }
        static Selection()
        {
            ScreenObjects = new List<SceneObjectScreen>();
        }

        public static void Clear()
        {
            ScreenObjects.Clear();
        }

        /// <summary>
        /// 取消物体被选中的状态
        /// </summary>
        public static void CancelSelect(this SceneObjectScreen obj)
        {
            ScreenObjects?.Remove(obj);
        }

        /// <summary>
        /// 物体是否为被选中的状态
        /// </summary>
        /// <returns>返回一个值,表示物体是否为选中状态</returns>
        public static bool IsSelected(this SceneObjectScreen obj)
        {
            return ScreenObjects != null && ScreenObjects.Contains(obj);
        }

        /// <summary>
        /// 将物体设置为被选中的状态
        /// </summary>
        public static void Select(this SceneObjectScreen obj)
        {
            ScreenObjects.Add(obj);
        }
    }
}
