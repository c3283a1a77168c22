// Stand-in for Unity's UnityEngine.CanvasRenderer: keeps the colour a Graphic gives it; nothing is drawn.
namespace UnityEngine
{
    [DisallowMultipleComponent]
    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;

        public Color GetColor() => m_Color;

        public void SetColor(Color color) { m_Color = color; }
    }
}
