/*
 * Supplies canvas layer prefabs: GetFactory ignores its hint and returns the built-in factory,
 * which looks the hint up in a named prefab map.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasLayerFactory
{
    private ICanvasLayerFactory fallback;

    public CanvasLayerFactory()
    {
        fallback = new CanvasLayerFactoryBuildin();
    }

    public ICanvasLayerFactory GetFactory(string hint = "")
    {
        return fallback;
    }
}

public class CanvasLayerFactoryBuildin : ICanvasLayerFactory
{

    private CanvasLayerBuiltInMap table;

    public CanvasLayerFactoryBuildin()
    {
        table = Global.Data.GetNamedAssets<CanvasLayerBuiltInMap>("canvaslayerprefabs");
    }

    public ICanvasLayer GetCanvasLayer(string hint = "")
    {
        var result = table.GetPrefab(hint);
        // When no prefab is found under the hint, the map's fallback is returned.
        if (result)
        {
            return result;
        }
        else
        {
            return table.fallback;
        }
    }
}
