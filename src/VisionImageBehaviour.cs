/*
 * Shows an image clip through a RawImage. SetData links the clip, names the GameObject after it,
 * applies the clip layout and loads the texture that GraphicSystemManager returns for the clip's
 * ExtraData. GetClip writes the current layout back into the clip before returning it.
 */
using UnityEngine;
using UnityEngine.UI;

public class VisionImageBehaviour : VisionGraphicBehaviour
{
    [SerializeField]
    RawImage imgDisplayer;

    public RawImageClip Clip
    {
        get; private set;
    }

    VisionImageData reference
    {
        get
        {
            return Clip.ExtraData;
        }
    }

    private void SetTexture(Texture texture)
    {
        this.imgDisplayer.texture = texture;

        // After the texture is swapped, size and position are reset from the clip.
        Rect.sizeDelta = Clip.data.Size;
        Rect.anchoredPosition = Clip.data.Position;
    }

    internal void SetData(RawImageClip clip)
    {
        referenceClip = Clip = clip;
        name = Clip.data.Name;
        Clip.data.AsignTo(Rect);

        var tex = GraphicSystemManager.Get(reference);
        SetTexture(tex);

        SyncPositionDataFromClip();
    }

    public virtual RawImageClip GetClip()
    {
        // An 'as' cast: if the clip is not a RawImageClip this is null and the next line throws.
        var clip = referenceClip as RawImageClip;
        clip.data.AsignWith(Rect);

        return clip;
    }
}
