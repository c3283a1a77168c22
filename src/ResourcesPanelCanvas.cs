/*
 * A canvas resource panel whose button starts the canvas-layer creator, passing an empty string.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourcesPanelCanvas : ResourcesPanel<ResourceContentDrawerCanvasLayer>
{
    [SerializeField]
    Button createDefaultCanvasLayer;

    protected override void Start()
    {
        base.Start();
        createDefaultCanvasLayer.onClick.AddListener(enableCanvasCreate);
    }

    void enableCanvasCreate()
    {
        CanvasLayerUtil.ActiveCreator("");
    }
}
