/*
 * Wraps a RectTransform, a SceneObjectScreen or a VisionGraphicBehaviour as a 2D transform
 * property, and the constructor records which kind it received. The rect property resolves the
 * RectTransform on every read. For the two behaviour kinds it goes through their Rect. Position,
 * size and name access all go through it.
 */
using UnityEngine;
using TalbevikCor;
using UnityEngine.UI;

public class GaldaNix_2DBase : Property<int>
{
    internal enum type
    {
        SceneObjectScreen, VisionGraphicBehaviour, RectTransform
    }

    UnityEngine.Component target;

    /// <summary>
    /// Yields null when the target is not a RectMonoBehaviour. The accessors below would then throw
    /// on the null.
    /// </summary>
    RectTransform rect
    {
        get
        {
            switch (objType)
            {
                case type.SceneObjectScreen:
                case type.VisionGraphicBehaviour:
                {
                    return (target as RectMonoBehaviour)?.Rect;
                }
                case type.RectTransform:
                {
                    return target as RectTransform;
                }
            }
            return null;
        }
    }
    type objType;
    public GaldaNix_2DBase(RectTransform rect)
    {
        target = rect;
        objType = type.RectTransform;
    }

    public GaldaNix_2DBase(SceneObjectScreen screenobj)
    {
        objType = type.SceneObjectScreen;
        target = screenobj;
    }

    public GaldaNix_2DBase(VisionGraphicBehaviour component)
    {
        target = component;
        objType = type.VisionGraphicBehaviour;
    }
    public override string PropertyType
    {
        get
        {
            return "2Dbase";
        }
    }

    public override string[] interestkeywords { get;  } = new string[] { "transform", "rectTransform" };

    public Vector2 GetPosition()
    {
        return rect.anchoredPosition;
    }

    /// <summary>
    /// Returns the rect's real size, while SetSizeDelta writes sizeDelta. Because sizeDelta is
    /// measured against the anchor span, the two agree only when the min and max anchors coincide.
    /// </summary>
    public Vector2 getSizeDelta()
    {
        return rect.rect.size;
    }

    internal void SetAnchorPosition(Vector2 value)
    {
        rect.anchoredPosition = value;
    }

    internal void SetSizeDelta(Vector2 value)
    {
        rect.sizeDelta = value;
    }

    internal void setName(string arg0)
    {
        rect.name = arg0;
    }

    internal string GetName()
    {
        return rect.name;
    }
}
