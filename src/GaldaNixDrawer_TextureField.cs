/*
 * A material-field widget that shows a texture in a RawImage. Clicking the button, or clicking the
 * widget itself, opens the asset browser with the texture resources from Resource.repo. The picked
 * texture is shown and announced through onTextureChanged. Pointer-down sets a deadline, and a
 * pointer click counts only if it comes before that deadline, so a press held longer than
 * pointerUpExpiredTime opens nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Vision.MovieDirector.Editor;

public class GaldaNixDrawer_TextureField : GaldaNixDrawer_MAT_MODULE_FIELD, IPointerClickHandler,
        IPointerDownHandler
{
    [SerializeField]
    private RawImage targetGraphic;

    [SerializeField]
    private Button clickArea;

    public UnityTextureEvent onTextureChanged = new UnityTextureEvent();

    protected override void Start()
    {
        base.Start();
        clickArea.onClick.AddListener(onPointerClick);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Example: a press at Time.time 10.0 sets the deadline to 10.5. A click event at 10.3
        // opens the browser, and one at 10.7 is ignored.
        if (Time.time < pointerClickEffTime)
        {
            onPointerClick();
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        this.pointerClickEffTime = Time.time + pointerUpExpiredTime;
    }

    /// <summary>
    /// Sets only the image; unlike OnPickTexture, it does not raise onTextureChanged.
    /// </summary>
    public void SetValue(Texture tex)
    {
        this.targetGraphic.texture = tex;
    }

    private float pointerClickEffTime = 0f;

    /// <summary>
    /// (0.5 second default).
    /// </summary>
    const float pointerUpExpiredTime = .5f;
    private void onPointerClick()
    {
        ResourceContentTexture[] texs = Resource.repo.Get<ResourceContentTexture>();
        Debug.LogWarning($"Draw texs {texs.Length}");
        VisionAssetBrowserWindow.singleton.SetOn(texs, OnPickTexture);
    }

    private void OnPickTexture(ResourceContentTexture tex)
    {
        this.targetGraphic.texture = tex.texture;
        onTextureChanged?.Invoke(tex.texture);
    }
}

public class UnityTextureEvent : UnityEngine.Events.UnityEvent<Texture> { }
