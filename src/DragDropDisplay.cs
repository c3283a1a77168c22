/*
 * Shows a raw image that follows the mouse, starting hidden after Start, and sizes each new
 * texture from its native pixels, scaled uniformly toward a 48 to 96 unit box.
 */
using UnityEngine;
using UnityEngine.UI;

public class DragDropDisplay : RectMonoBehaviour
{
    [SerializeField] private RawImage graphic;
    private Canvas canvas;
    private Camera renderCamera;
    private RectTransform canvasRect;
    
    protected override void Start()
    {
        canvas = GetComponentInParent<Canvas>();
        renderCamera = GetComponentInParent<Camera>();
        
        canvasRect = canvas.transform as RectTransform;
        
        // Hide self
        this.gameObject.SetActive(false);
    }

    private void Update()
    {
        Rect.anchoredPosition = Input.mousePosition * Player.ScreenPixelScale;
    }

    internal void SetVisible(bool v)
    {
        gameObject.SetActive(v);
    }

    internal bool CheckIsVisible()
    {
        return gameObject.activeInHierarchy;
    }

    internal void SetTexture(Texture texture)
    {
        graphic.texture = texture;
        graphic.SetNativeSize();

        Vector2 s = graphic.rectTransform.sizeDelta;

        // A zero side is skipped so the ratio below never divides by zero.
        if (s.x == 0 || s.y == 0)
            return;
        float clampWidth = Mathf.Clamp(s.x, 48f, 96f);
        float clampHeight = Mathf.Clamp(s.y, 48f, 96f);

        // The smaller ratio keeps the aspect ratio. For example, 200x50 gives ratios 0.48 and 1,
        // so the result is 96x24, and one side can leave the 48 to 96 range.
        float ratio = Mathf.Min(clampWidth / s.x, clampHeight / s.y);

        s = new Vector2(s.x * ratio, s.y * ratio);

        graphic.rectTransform.sizeDelta = s;

    }
}
