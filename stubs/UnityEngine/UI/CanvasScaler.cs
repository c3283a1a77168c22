// Stand-in for Unity's UnityEngine.UI.CanvasScaler: each frame sizes and scales its root overlay canvas to the screen (reference 800x600, width matched).
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize
        }

        [SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] float m_MatchWidthOrHeight;

        public ScaleMode uiScaleMode
        {
            get => m_UiScaleMode;
            set => m_UiScaleMode = value;
        }

        protected virtual void Update()
        {
            var canvas = GetComponent<Canvas>();
            if (canvas == null) return;
            float scale = 1f;
            if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize)
            {
                // The log-average of the width and height ratios, weighted by matchWidthOrHeight.
                double logWidth = Math.Log(Screen.width / m_ReferenceResolution.x, 2);
                double logHeight = Math.Log(Screen.height / m_ReferenceResolution.y, 2);
                scale = (float)Math.Pow(2, logWidth + (logHeight - logWidth) * m_MatchWidthOrHeight);
            }
            // A root overlay canvas covers the screen, in units of the scale factor.
            if (canvas.renderMode == RenderMode.ScreenSpaceOverlay && !(transform.parent is RectTransform))
            {
                var rt = (RectTransform)transform;
                rt.anchorMin = rt.anchorMax = Vector2.zero;
                rt.sizeDelta = new Vector2(Screen.width, Screen.height) / scale;
                rt.localScale = new Vector3(scale, scale, scale);
                rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
            }
        }
    }
}
