/// <summary>
/// Item for an image resource; a click while a canvas layer is being edited puts the image on that
/// layer, sized from the image.
/// </summary>
public class RemoteResourcePanelImageClip : EvravelAssetPanelClip
{
    protected override void OnPointerClicked()
    {
        if (CanvasLayerEditor.isCanvasActiveEditing)
            VAEditor2D.singleton.CreateImage(loadedAssetInfo);
    }
}
