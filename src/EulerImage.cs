/*
 * A UI Graphic that renders through a line-grid shader material, creating one from
 * vision/LineGridShader when none is assigned. It pushes its tint, fill colour, line threshold and
 * line count into that material. Redraw runs on Start and again whenever SetLineCont changes the
 * line count.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("Ruler Image")]
public class EulerImage : Graphic
{
    [SerializeField,Range(1,100)]
    private float pixels =1f;
    [SerializeField,Range(0,1)]
    private float m_Size = 0.95f;
    [SerializeField]
    private bool m_AutoSize = true;
    [SerializeField]
    private float m_LineCount = 10f;
    [SerializeField]
    private bool m_AutoCountBySize = true;
    [SerializeField]
    Color m_FillColor = new Color(1,1,1,0);

    // Use this for initialization
    protected override void Start()
    {
        Redraw();
    }

    void Redraw()
    {
        if (!testMaterial()) return;

        if (m_AutoSize)
        {
            var rect = base.rectTransform.rect;
            var size = rect.size;
            // Auto size turns line width in pixels into a fraction of the rect width: 1 pixel, 10
            // lines and a width of 200 give 0.05.
            var p = pixels * m_LineCount / size.x;

            m_Size = Mathf.Clamp01(p);
        }

        Material fmat = materialForRendering;
        // The built-in default UI material is rejected by name, with an error logged and no
        // properties written.
        if (fmat.name == "Default UI Material")
        {
            Debug.LogError("默认材质不能再此处使用");
            return;
        }
        fmat.SetColor("_Color", this.color);
        fmat.SetColor("_Fill", m_FillColor);
        fmat.SetFloat("_threshold", m_Size);
        fmat.SetFloat("_lineCount", m_LineCount);
    }

    internal void SetLineCont(float lines)
    {
        m_LineCount = lines;
        Redraw();
    }

    private bool testMaterial()
    {
        if (!material)
        {
            Shader nshder = Shader.Find("vision/LineGridShader");
            if (nshder)
            {
                material = new Material(nshder);
                return material;
            }
            else
            {
                Debug.LogError("can not find shader: line grid shader");
                return false;
            }
        }
        return material;

    }
}
