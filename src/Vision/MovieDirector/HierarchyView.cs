/*
 * Keeps a flat list of named, typed entries for a directory tree view; callers fill it with Add or
 * AddRange and read it back ordered by weight through ListChildren.
 */
using System.Collections.Generic;
using TalbevikCor.FIO;
using UnityEngine;

namespace Vision.MovieDirector
{
    // 目录树
    class HierarchyView
    {
        // 平铺的obj
        List<HierarchyItem> children;
        public HierarchyView()
        {
            children = new List<HierarchyItem>();
        }

        /// <summary>
        /// Sorts in place by weight on every call.
        /// </summary>
        public HierarchyItem[] ListChildren() {
            // List.Sort is not stable, so entries with equal weight may change order; the returned
            // array is a copy.
            children.Sort((a, b) => a.weight.CompareTo(b.weight));
            return children.ToArray();
        }

        public void AddRange(IEnumerable<HierarchyItem> obj)
        {
            children.AddRange(obj);
        }

        public void Clear()
        {
            children.Clear();
        }

        public void Add(HierarchyItem obj) {

            children.Add(obj);
        }
    }



    class HierarchyItem {
        public VisionObjectType objectType;
        public string Name;
        public int weight;
    }
}
