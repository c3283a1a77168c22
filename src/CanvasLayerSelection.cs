/*
 * Holds the current canvas-layer selection as an array and raises SelectionChanged with the
 * previous array only when the contents actually change.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 画布层编辑中被选中的图形。选择改变时发出 SelectionChanged，参数是改变之前选中的对象。
/// </summary>
public class CanvasLayerSelection
{
    public event Action<Object[]> SelectionChanged;

    private Object[] m_Objects;

    /// <summary>
    /// 选中的全部对象，可为 null；第一个就是 activeObject。
    /// </summary>
    public Object[] objects
    {
        get { return m_Objects; }
        set
        {
            // 内容相同则不算改变，不发事件。
            if (m_Objects == value || (m_Objects != null && value != null && m_Objects.SequenceEqual(value)))
            {
                return;
            }
            // The old array is kept so listeners receive what was selected before.
            var old = m_Objects;
            m_Objects = value;
            SelectionChanged?.Invoke(old);
        }
    }

    public Object activeObject
    {
        get { return m_Objects != null && m_Objects.Length > 0 ? m_Objects[0] : null; }
        // Assigning null stores an empty array, which still counts as a change when the previous
        // value was null.
        set { objects = value ? new Object[] { value } : new Object[0]; }
    }
}
