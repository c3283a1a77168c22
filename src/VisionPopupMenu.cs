/*
 * Shows a context menu of popupmenudata entries through one static instance set in Awake. drawMenu
 * clears the shown items, sorts the entries by sortIndex, fills item instances taken from ds, and
 * sizes the panel at 24 units per entry plus 30. It can then place the panel beside the mouse
 * inside the parent canvas. Update closes the menu whenever UserInputUtility.Click is true, and
 * each item closes it after running its action.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VisionPopupMenu : MonoBehaviour
{
    [SerializeField] DataStruct ds = new DataStruct();


    /// <summary>
    /// Canvas cached on the first placement and shared through the static field.
    /// </summary>
    static Canvas parent;
    static VisionPopupMenu instance;


    [System.Serializable]
    class DataStruct : UIPanelDataStruct<VisionPopupMenuItem>
    {
        /// <summary>
        /// Every item counts as visible.
        /// </summary>
        override protected Func<VisionPopupMenuItem, bool> checkInVisibleMethod => item => true;
    }


    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // The prefab object is hidden so only its copies appear.
        ds.prefab.gameObject.SetActive(false);
        Close();
    }

    private void Update()
    {
        if (UserInputUtility.Click)
        {
            Close();
        }
    }

    private void close()
    {
        Clear();
        gameObject.SetActive(false);
    }

    private void Clear()
    {
        ds.ClearAlreadyDisplay();
    }

    public void drawMenu(IMenuDataProvider provider) => drawMenu(provider.GetMenu(),true);

    public void drawMenu(IEnumerable<popupmenudata> menus,bool recomputeposition=true)
    {
        ds.ClearAlreadyDisplay();

        // Copied so the sort never reorders the caller's sequence and that sequence is enumerated
        // once.
        var selfmenus = new List<popupmenudata>(menus);

        // Empty input leaves the menu cleared but does not change whether it is active.
        if (selfmenus.Count == 0) return;


        // List.Sort is unstable, so entries with equal sortIndex may appear in any order.
        selfmenus.Sort((a, b) => a.sortIndex.CompareTo(b.sortIndex));

        for (int i = 0; i < selfmenus.Count; i++)
        {
            var item = selfmenus[i];
            var insItem = ds.GetT();
            insItem.Prepare();
            ds.alreadyDisplay.Add(insItem);
            insItem.SetItem(item);
            insItem.transform.SetAsLastSibling();
            insItem.name = item.txt;
        }

        // Being last among its siblings puts the menu above other UI under the same parent.
        transform.SetAsLastSibling();

        // E.g. five entries give a height of 150.
        var height = 24 * selfmenus.Count + 30;

        RectTransform rect = transform as RectTransform;

        Vector2 size = rect.sizeDelta;
        size.y = height;

        rect.sizeDelta = size;

        if (recomputeposition)
            ReComputePanelPosition(rect, size);

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Converts the mouse position to canvas units, then flips the half-size offset left or down
    /// when the panel would cross the right edge minus 50 or the top edge; the result is made
    /// relative to the canvas centre.
    /// </summary>
    void ReComputePanelPosition(RectTransform rect, Vector2 size)
    {
        if (!parent)
        {
            parent = GetComponentInParent<Canvas>();
        }

        RectTransform rtrans = parent.transform as RectTransform;

        Vector2 location = Input.mousePosition;
        location = VisionHelper.ZoomFromScreenResolution(parent, location);

        Vector2 bais = rect.sizeDelta / 2;
        if (location.x + size.x > rtrans.rect.width - 50)
            bais.x *= -1;
        if (location.y + size.y > rtrans.rect.height)
            bais.y *= -1;

        Vector2 tmp = location + bais - new Vector2(rtrans.rect.width / 2, rtrans.rect.height / 2);

        if (tmp.y + rect.sizeDelta.y / 2 > rtrans.rect.height / 2)
            tmp.y = rtrans.rect.height - 10 - rect.sizeDelta.y / 2;
        if (tmp.y - rect.sizeDelta.y / 2 < -rtrans.rect.height / 2)
            tmp.y = rect.sizeDelta.y / 2 + 10;
        rect.anchoredPosition = tmp;
    }

    public static void DrawMenu(IMenuDataProvider provider)
    {
        instance.drawMenu(provider);
    }

    public static void DrawMenu(IEnumerable<popupmenudata> menus)
    {
        instance.drawMenu(menus,true);
    }

    public static void DrawMenu(popupmenudata[] menus,bool recomputeposition =true )
    {
        instance.drawMenu(menus, recomputeposition);
    }

    /// <summary>
    /// Does nothing while no instance has woken.
    /// </summary>
    internal static void Close()
    {
        instance?.close();
    }
}
