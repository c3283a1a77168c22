// Stand-in for the runtime-editor asset (Battlehub.RTEditor): the window manager. Window types are registered by
// name with their header and prefab; CreateWindow makes one more window of a type (a copy of its prefab, or
// an empty object) under the manager, up to the type's limit (a negative limit means none). Nothing is drawn.
using System.Collections.Generic;
using Battlehub.RTCommon;
using Battlehub.UIControls.DockPanels;
using UnityEngine;

namespace Battlehub.RTEditor
{
    public interface IWindowManager
    {
        bool RegisterWindow(string typeName, string header, Sprite icon, GameObject prefab, bool isDialog, int maxWindows);

        Transform CreateWindow(string windowTypeName, bool isFree, RegionSplitType splitType, float flexibleSize);
    }

    public class WindowManager : MonoBehaviour, IWindowManager
    {
        private class WindowDescriptor
        {
            public string Header;
            public GameObject Prefab;
            public int MaxWindows;
            public readonly List<Transform> Created = new List<Transform>();
        }

        private readonly Dictionary<string, WindowDescriptor> m_windows = new Dictionary<string, WindowDescriptor>();

        protected virtual void Awake()
        {
            IOC.Register<IWindowManager>(this);
        }

        protected virtual void OnDestroy()
        {
            IOC.Unregister<IWindowManager>(this);
        }

        /// <summary>False when a window type of that name is registered already.</summary>
        public bool RegisterWindow(string typeName, string header, Sprite icon, GameObject prefab, bool isDialog, int maxWindows)
        {
            string key = typeName.ToLowerInvariant();
            if (m_windows.ContainsKey(key))
            {
                return false;
            }
            m_windows.Add(key, new WindowDescriptor { Header = header, Prefab = prefab, MaxWindows = maxWindows });
            return true;
        }

        /// <summary>The new window, or null when the type is unknown or has all the windows it may have.</summary>
        public Transform CreateWindow(string windowTypeName, bool isFree, RegionSplitType splitType, float flexibleSize)
        {
            if (windowTypeName == null || !m_windows.TryGetValue(windowTypeName.ToLowerInvariant(), out WindowDescriptor descriptor))
            {
                return null;
            }
            descriptor.Created.RemoveAll(t => t == null);
            if (descriptor.MaxWindows >= 0 && descriptor.Created.Count >= descriptor.MaxWindows)
            {
                return null;
            }
            GameObject window = descriptor.Prefab != null ? Instantiate(descriptor.Prefab, transform) : new GameObject();
            window.name = descriptor.Header;
            window.transform.SetParent(transform, false);
            descriptor.Created.Add(window.transform);
            return window.transform;
        }
    }
}
