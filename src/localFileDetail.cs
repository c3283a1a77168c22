/*
 * Provides font details for an installed font from its SystemWindowsFontDetails entry. The Font is
 * loaded from originPath on first use, the TMP asset is built from that Font on first use, and the
 * preview texture is decoded from the stored thumbnail bytes.
 */
using TMPro;
using UnityEngine;

internal class localFileDetail : IFontDetailsProvider
{
    SystemWindowsFontDetails SysfontInfo;
    public localFileDetail(SystemWindowsFontDetails item)
    {
        this.SysfontInfo = item;
    }
    private Font m_font;

    public Font Font
    {
        get
        {
            if (m_font == null)
            {
                // Created on first access and cached.
                m_font = new Font(SysfontInfo.originPath);
            }
            return m_font;
        }
    }
    private TMP_FontAsset m_asset;
    public TMP_FontAsset FontAsset
    {
        get
        {
            if (m_asset == null)
            {
                // Uses TMP's default asset settings when this property is read before GetFont.
                m_asset = TMP_FontAsset.CreateFontAsset(this.Font);
            }
            return m_asset;
        }
    }

    public TMP_FontAsset GetFont()
    {
        // Whichever of GetFont or FontAsset runs first decides how the asset is built. Here
        // VisionFontCenter.CreateFont fills m_asset, and FontAsset then returns that stored asset.
        if (m_asset == null)
        {
            m_asset = VisionFontCenter.CreateFont(this.Font);
        }
        return this.FontAsset;
    }

    public string GetFontDisplayName()
    {
        return SysfontInfo.FontFamilyName;
    }

    public string GetFontName()
    {
        return SysfontInfo.FontName;
    }

    public bool isFontCN_Support()
    {
        // Always false, whatever the font supports.
        return false;
    }

    Texture m_Texture;
    public Texture GetPreviewImage()
    {
        if (m_Texture == null)
        {
            // A decoded thumbnail is cached. On failure the error image is returned but not
            // cached, so the next call tries decoding again.
            if (tryGetTexturePreview(out var texture))
                m_Texture = texture;
            else return texture;
        }

        return m_Texture;
    }

    private bool tryGetTexturePreview(out Texture texture)
    {
        var tex2 = new Texture2D(1, 1);
        var value = SysfontInfo.fontThumb;
        // LoadImage resizes the 1x1 texture to the decoded image's size on success.
        if (tex2.LoadImage(value))
        {
            texture = tex2;
            return true;
        }
        texture = GetErrorImage();
        return false;
    }
    private Texture CreateTexturePreview()
    {
        var tex2 = new Texture2D(1, 1);
        var value = SysfontInfo.fontThumb;
        if (tex2.LoadImage(value))
            return tex2;
        return GetErrorImage();
    }
    private Texture GetErrorImage()
    {
        return Global.GetErrorImage("font");
    }
}
