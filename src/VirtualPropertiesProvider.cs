/*
 * Builds a properties-panel model from an I3DAnimationClip by reflection. Each field or property
 * tagged with DynamicPropertyAttribute becomes a property whose getter and setter read and write
 * RootObject, optionally with a change callback named in the attribute. Methods tagged with the
 * panel active and deactive attributes are bound as callbacks, run through OnPropertiesPanelActive
 * and OnPropertiesPanelDeactive. When nothing was collected, GetProperties returns a single title
 * item instead of an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
public class VirtualPropertiesProvider : IPropertiesProvider
{
    private Action onActivePropertiesCallback;
    private Action onDeactivePropertiesCallback;
    public I3DAnimationClip RootObject { get; private set; }
    public string PannelIdentity { get; set; } = "Dynamic Properties Provider";
    List<IProperty> properties = new List<IProperty>();
    /// <summary>
    /// Keeps no reference to the type and collects nothing, so RootObject stays null and
    /// GetProperties returns the placeholder.
    /// </summary>
    public VirtualPropertiesProvider(Type type)
    {
        _ = type != null;
    }
    public VirtualPropertiesProvider(I3DAnimationClip anim)
    {
        // Set before the null check, so a null anim still gets an identity with an empty name
        // suffix.
        PannelIdentity = "Dynamic Properties Provider:" + anim?.Component?.GetDisplayName();
        if (anim == null)
        {
            TalbevikDebug.LogWarning("Anim is null cannot gen properties.");
            return;
        }
        // Must be assigned before scanning, because the getter and setter closures and the
        // callback lookup all read RootObject.
        RootObject = anim;
        Type type = anim.GetType();
        // All instance members of the runtime type, public and non-public, are scanned; only the
        // tagged ones are kept.
        FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        PropertyInfo[] pros = type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        foreach (var field in fields)
        {
            tryAddMenberToProperty(field, field.FieldType, () => { return field.GetValue(RootObject); }, val => { field.SetValue(RootObject, val); }, out _);
        }
        foreach (var property in pros)
        {
            tryAddMenberToProperty(property, property.PropertyType, () => { return property.GetValue(RootObject); }, val => { property.SetValue(RootObject, val); }, out _);
        }

        tryBindingPropertiesStateChangeCallback(type);
    }

    /// <param name="menber">要转变38item的menber</param>
    /// <param name="bType">= fieldItem.FieldType</param>
    /// <param name="property">可能为空</param>
    private bool tryAddMenberToProperty(MemberInfo menber, Type bType, Func<object> getter, Action<object> setter, out Property property)
    {
        property = null;
        // Members without DynamicPropertyAttribute are skipped and return false with a null
        // property.
        if (menber.GetCustomAttribute<DynamicPropertyAttribute>() is DynamicPropertyAttribute info)
        {
            property = PropertiesListor.CreateProperty(bType, info, getter, setter);
            if (string.IsNullOrEmpty(info.callbackName) == false)
            {
                // The callback is looked up with the attribute's bindings and must be
                // parameterless and return void, or CreateDelegate throws; a missing method only
                // logs a warning.
                var method = RootObject.GetType().GetMethod(info.callbackName, info.callbackBindings);
                if (method != null)
                    property.OnValueChanged = (Action)Delegate.CreateDelegate(typeof(Action), RootObject, method);
                else
                {
                    TalbevikDebug.LogWarning($"{info.callbackName } can not be callback of({RootObject?.GetType().Name})");
                }
            }
            properties.Add(property);
            return true;
        }
        return false;
    }

    public IProperty[] GetProperties()
    {
        // A fresh placeholder array is built on each call; otherwise a copy of the list is
        // returned.
        if (properties == null || properties.Count == 0)
        {
            TalbevikDebug.LogEditor("未找到属性, 返回默认的列表", "yellow");
            return new IProperty[]{
                new GaldaNix_Title(){FieldName = "该对象暂无可设置属性"}
            };
        }
        return properties.ToArray();
    }

    private void tryBindingPropertiesStateChangeCallback(Type type)
    {
        var methods = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
        //属性面板打开回调
        var PanelCallback = methods.Where(x => x.GetCustomAttribute<DynamicPropertiesPanelActiveCallbackAttribute>() != null).FirstOrDefault();
        if (PanelCallback != null)
        {
            onActivePropertiesCallback = (Action)Delegate.CreateDelegate(typeof(Action), RootObject, PanelCallback);
        }
        //属性面板关闭回调
        var DePanelCallback = methods.Where(x => x.GetCustomAttribute<DynamicPropertiesPanelDeActiveCallbackAttribute>() != null).FirstOrDefault();
        if (DePanelCallback != null)
        {
            onDeactivePropertiesCallback = (Action)Delegate.CreateDelegate(typeof(Action), RootObject, DePanelCallback);
        }
    }

    public void OnPropertiesPanelActive()
    {
        onActivePropertiesCallback?.Invoke();
    }

    public void OnPropertiesPanelDeactive()
    {
        onDeactivePropertiesCallback?.Invoke();
    }
}
