/*
 * An item of the asset browser that is pooled through Prepare and Recycle, holds one asset, and
 * leaves drawing to a preview component on the same object. A click hands the asset to the
 * callback set by SetCallback, and RunMatchFilter scores the item's object name against search
 * keywords. Recycle clears the asset, the callback and the score, so a reused item starts blank.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 资源浏览窗口里的一项. 显示由 SetAsset 给出的预览组件负责: 它挂在同一个对象上, 读取 Asset 并设置对象名;
/// 点击这一项时把 Asset 交给回调.
/// </summary>
public class VisionAssetPreview : MonoBehaviour, IRecyclable, IPointerClickHandler
{
    /// <summary>
    /// 上一次 RunMatchFilter 命中的关键字个数.
    /// </summary>
    public int filterMatCount;

    public ResourceContent Asset { get; private set; }

    Action onAccess;

    public void Prepare()
    {
        gameObject.SetActive(true);
    }

    public void Recycle()
    {
        gameObject.SetActive(false);
        Asset = null;
        onAccess = null;
        filterMatCount = 0;
    }

    /// <summary>
    /// provider 是预览组件的类型, 没有时加到这个对象上.
    /// </summary>
    public void SetAsset<T>(T asset, Type provider) where T : ResourceContent
    {
        Asset = asset;
        // The provider is added only when it is a Component type not already on the object, so
        // calling SetAsset again on a reused item does not stack duplicate providers; a
        // non-component type is ignored.
        if (provider != null && typeof(Component).IsAssignableFrom(provider) && !GetComponent(provider))
        {
            gameObject.AddComponent(provider);
        }
    }

    public void SetCallback<T>(Action<T> callback) where T : ResourceContent
    {
        // The asset is read at click time, not when the callback is set, and cast with as; if it
        // is not a T, the callback receives null.
        onAccess = () => callback?.Invoke(Asset as T);
    }

    /// <summary>
    /// 数出对象名里包含的关键字 (区分大小写); 空关键字不算.
    /// </summary>
    public void RunMatchFilter(string[] keywords)
    {
        filterMatCount = 0;
        foreach (var keyword in keywords)
        {
            // Example: an object named "Tree_Oak" with keywords ["Tree", "", "oak"] scores 1,
            // because the empty keyword is skipped and "oak" does not match "Oak".
            if (!string.IsNullOrEmpty(keyword) && name.Contains(keyword))
                filterMatCount++;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        onAccess?.Invoke();
    }
}
