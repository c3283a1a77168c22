// Stand-in for Unity's UnityEngine.CanvasRenderer: keeps the colour, alpha and culling a Graphic gives it; nothing is drawn.
namespace UnityEngine
{
    [DisallowMultipleComponent]
    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;

        public bool cull { get; set; }

        public Color GetColor() => m_Color;

        public void SetColor(Color color) { m_Color = color; }

        public float GetAlpha() => m_Color.a;

        public void SetAlpha(float alpha) { m_Color.a = alpha; }
    }
}
