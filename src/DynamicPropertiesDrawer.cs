/*
 * Shows the properties of one provider at a time. SetOn deactivates the previous provider,
 * destroys the drawers of the shown properties, stacks the new provider's properties from the top,
 * and then activates the new provider. Drawer prefabs live in a static dictionary, so registering
 * through any instance affects every panel and GetDrawerPrefab. Refresh and Clear reach drawers
 * only through the Property class, so other IProperty implementations stay in the list but get no
 * refresh or destroy. Update polls every frame so the panel can fall back when its shown Unity
 * object is destroyed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 属性面板: 显示一个 IPropertiesProvider 的属性, 每个属性由按 PropertyType 注册的绘制器预制体画出.
/// </summary>
public class DynamicPropertiesDrawer : MonoBehaviour
{
    /// <summary>
    /// 属性类型名与其绘制器预制体.
    /// </summary>
    [Serializable]
    public class Pair
    {
        public string Type;
        public TalbevikCor.PropertyDrawer Drawer;
    }

    private static readonly Dictionary<string, TalbevikCor.PropertyDrawer> drawerPrefabs = new Dictionary<string, TalbevikCor.PropertyDrawer>();

    /// <summary>
    /// 打开后, 当前对象被销毁时面板回到默认的属性.
    /// </summary>
    public static bool AutoCheckFallBackPropertiesProvider { get; set; }

    /// <summary>
    /// 最后一次显示的 PannelIdentity.
    /// </summary>
    public static string LastActiveIdentity { get; private set; }

    [SerializeField]
    private RectTransform content = null;

    /// <summary>
    /// Holds the properties created by the last SetOn, in layout order; Clear empties it before
    /// each new layout.
    /// </summary>
    private readonly List<IProperty> shown = new List<IProperty>();

    /// <summary>
    /// SetOn() 没有给对象时显示的属性.
    /// </summary>
    public Func<IPropertiesProvider> DefaultPropertiesProvider { get; set; }

    public IPropertiesProvider Current { get; private set; }

    internal static TalbevikCor.PropertyDrawer GetDrawerPrefab(string type)
    {
        // A null key would make the Dictionary lookup throw, so null is answered first.
        if (type == null) return null;
        drawerPrefabs.TryGetValue(type, out var prefab);
        return prefab;
    }

    /// <summary>
    /// 注册绘制器; 同一类型后注册的替换先注册的.
    /// </summary>
    public void AddPropertiesPrefab(Pair[] pairs)
    {
        foreach (var p in pairs)
        {
            // Invalid entries are skipped silently. A null pairs array would throw in the foreach.
            if (p != null && !string.IsNullOrEmpty(p.Type) && p.Drawer != null)
            {
                drawerPrefabs[p.Type] = p.Drawer;
            }
        }
    }

    /// <summary>
    /// 显示 provider 的属性; 为空时显示默认属性, 没有默认则清空面板.
    /// </summary>
    public void SetOn(IPropertiesProvider provider = null)
    {
        if (provider == null) provider = DefaultPropertiesProvider?.Invoke();

        // Runs before the drawers are destroyed, and also when the same provider is shown again.
        if (Current != null) Current.OnPropertiesPanelDeactive();
        Clear();
        Current = provider;
        // Becomes null when the panel is cleared with no provider.
        LastActiveIdentity = provider?.PannelIdentity;
        if (provider == null) return;

        var parent = content != null ? content : transform as RectTransform;
        // Location is a running sum of heights. Heights 30, 20 and 40 give locations 0, 30 and 50.
        int location = 0;
        // A null list gives an empty panel, but the provider still receives its activate callback.
        foreach (var property in provider.GetProperties() ?? new IProperty[0])
        {
            if (property == null) continue;
            property.Location = location;
            location += property.Height;
            property.Create(parent);
            shown.Add(property);
        }
        provider.OnPropertiesPanelActive();
    }

    /// <summary>
    /// 各绘制器从属性重新读值.
    /// </summary>
    public void Refresh()
    {
        foreach (var property in shown)
        {
            var drawer = (property as Property)?.Drawer;
            // Unity's bool test also skips drawers that are already destroyed.
            if (drawer) drawer.Refresh();
        }
    }

    private void Clear()
    {
        foreach (var property in shown)
        {
            var drawer = (property as Property)?.Drawer;
            if (drawer) Destroy(drawer.gameObject);
        }
        shown.Clear();
    }

    private void Update()
    {
        // 显示的对象是已销毁的 UnityEngine.Object时回到默认属性.
        if (AutoCheckFallBackPropertiesProvider && Current is UnityEngine.Object obj && !obj)
        {
            SetOn();
        }
    }
}
