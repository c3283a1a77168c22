using UnityEngine;

/// <summary>
/// 界面元素的位置和大小: Value 的 position 是 anchoredPosition, size 是 sizeDelta.
/// </summary>
public class GaldaNix_RectTransform : Property<Rect>
{
    public override string PropertyType => "recttransform";

    public override string[] interestkeywords { get; } = { "transform" };

    public RectTransform Target { get; }

    public GaldaNix_RectTransform(RectTransform target)
    {
        Target = target;
        // Reads sizeDelta, not rect.size, so with stretched anchors the size is the offset from
        // the anchor span.
        Get = () => new Rect(Target.anchoredPosition, Target.sizeDelta);
        Set = r =>
        {
            Target.anchoredPosition = r.position;
            Target.sizeDelta = r.size;
        };
    }
}
