/*
 * Every frame it polls the sibling item's asset and refreshes only when the reference changes, so
 * a recycled item that receives a new texture is redrawn once.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 资源浏览窗口里贴图的预览: 把同一对象上 VisionAssetPreview 的贴图显示在子物体的 RawImage 上, 对象名取贴图的显示名.
/// </summary>
[RequireComponent(typeof(VisionAssetPreview))]
public class VisionAssetPreviewProviderTexture : MonoBehaviour
{
    private ResourceContent shown;

    private void Update()
    {
        var asset = GetComponent<VisionAssetPreview>().Asset;
        if (asset == shown)
            return;
        shown = asset;
        // A non-texture asset is still recorded as shown; the name and image keep their previous
        // values until a texture arrives.
        if (asset is ResourceContentTexture texture)
        {
            name = string.IsNullOrEmpty(texture.DisplayName) ? texture.TextureID : texture.DisplayName;
            var image = GetComponentInChildren<RawImage>(true);
            if (image != null)
                image.texture = texture.texture;
        }
    }
}
