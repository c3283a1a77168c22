/*
 * Looks up scene Images by name from a serialized list and hides all of them on Start. GetInstance
 * returns the Image of the first entry whose name matches exactly, or null when nothing matches.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SingleInstanceSpriteHolder : MonoBehaviour
{
    [SerializeField] Pair[] Items;

    public static SingleInstanceSpriteHolder Singleton {
        get; private set;
    }
    private void Start()
    {
        Singleton = this;
        //隐藏
        foreach (var item in Items)
        {
            item.Image.gameObject.SetActive(false);
        }
    }
    private void OnDestroy()
    {
        Singleton = null;
    }
    public Image GetInstance(string flag)
    {
        if (Items == null)
            return null;
        for (int i = 0; i < Items.Length; i++)
        {
            var item = Items[i];
            if (isItemMatch(item.ItemName, flag))
            {
                return item.Image;
            }
        }
        return null;
    }

    private bool isItemMatch(string itemName, string flag)
    {
        // Ordinal and case-sensitive; a null flag matches an entry whose name is also null.
        return string.Equals(itemName, flag);
    }

    [Serializable]
    struct Pair
    {
        public string ItemName;
        public Image Image;
        public override string ToString()
        {
            return ItemName;
        }
    }
}
