/*
 * Plays a looping video inside a RawImage. The VideoPlayer renders into a RenderTexture sized to
 * the RectTransform, and the image displays that texture; all setup happens once in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

[RequireComponent(typeof(RectTransform))]
[RequireComponent(typeof(RawImage))]
[RequireComponent(typeof(VideoPlayer))]
public class RawImageXVideoPlayer : MonoBehaviour
{
    RawImage m_Image;
    VideoPlayer m_PLayer;
    RenderTexture m_rt;

    private void Start()
    {
        m_Image = GetComponent<RawImage>();
        m_PLayer = GetComponent<VideoPlayer>();
        CraeteMRT();
        m_PLayer.isLooping = true;
        m_PLayer.targetTexture = m_rt;
        m_Image.texture = m_rt;
    }

    private void CraeteMRT()
    {
        Vector2 WH = (transform as RectTransform).rect.size;
        // The rect size is cut down to whole pixels when Start runs, so 320.7 becomes 320, and
        // resizing afterwards does not change the texture.
        int renderTextureWidth = (int)WH.x;
        int renderTextureHeight = (int)WH.y;
        m_rt = RenderTexture.GetTemporary(renderTextureWidth, renderTextureHeight);
    }
}
