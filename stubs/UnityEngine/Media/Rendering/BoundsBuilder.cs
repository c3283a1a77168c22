// Part of the stand-in for Unity's engine: grows a box around points, for the bounds of meshes,
// renderers and colliders.
namespace UnityEngine
{
    internal struct BoundsBuilder
    {
        Vector3 m_Min, m_Max;
        bool m_Any;

        public void Add(Vector3 p)
        {
            m_Min = m_Any ? Vector3.Min(m_Min, p) : p;
            m_Max = m_Any ? Vector3.Max(m_Max, p) : p;
            m_Any = true;
        }

        public Bounds Bounds => m_Any ? new Bounds((m_Min + m_Max) * 0.5f, m_Max - m_Min) : new Bounds();
    }
}
