/*
 * Shows recently used colors as pooled swatches, newest first, up to 26. The collection is loaded
 * from disk in Start and saved in OnDestroy through Dispose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ColorBlockHistory : MonoBehaviour
{
    public IColorCollection ColorCollection;
    [SerializeField]
    private DS ds;

    /// <summary>
    /// Matches the 26-color cap that ColorCollection.Dispose writes.
    /// </summary>
    private const int MAX_ROW_DISPLAY = 26;

    // Start is called before the first frame update
    void Start()
    {
        ColorCollection = new ColorCollection();
        // Hides the template so it never appears as a swatch itself.
        ds.prefab.gameObject.SetActive(false);
        ds.freeToUse = new Stack<ColorBlockItem>();
        Redisplay();
    }

    void Redisplay()
    {
        ds.ClearAlreadyDisplay();
        for (int i = 0; i < MAX_ROW_DISPLAY; i++)
        {
            // Walks from newest to oldest. With 30 colors, i from 0 to 25 gives indices 29 down to
            // 4. With 3 colors, only i from 0 to 2 yields valid indices.
            int index = ColorCollection.Count - 1 - i;
            if (index >= 0)
            {
                Color col = ColorCollection.GetColor(index);

                var item = ds.GetT();
                item.Prepare();
                item.SetColor(col);
                // Appending each swatch in turn keeps the newest first in sibling order.
                item.transform.SetAsLastSibling();
                ds.alreadyDisplay.Add(item);
            }
        }
    }

    /// <summary>
    /// A duplicate color is not added, but the list is still redrawn.
    /// </summary>
    public void UseColor(Color color)
    {
        ColorCollection.AddColor(color);
        Redisplay();
    }

    void OnDestroy()
    {
        ColorCollection.Dispose();
    }

    [System.Serializable]
    class DS : UIPanelDataStruct<ColorBlockItem>
    {
        protected override System.Func<ColorBlockItem, bool> checkInVisibleMethod
        {
            get { return EchoCheckMethod; }
        }
        bool EchoCheckMethod(ColorBlockItem arg)
        {
            // Treats swatches whose sibling index is below 26 as visible.
            return arg.transform.GetSiblingIndex() < MAX_ROW_DISPLAY;
        }
        protected override ColorBlockItem instantiate()
        {
            return GameObject.Instantiate(prefab, prefab.transform.parent);
        }
    }
}
