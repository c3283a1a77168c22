/*
 * One serializable entry of the static scene description, built from either a model (Element) or a
 * group (Stage). A Stage records its own transform and one Element for each active model found
 * below it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 静态场景描述中的一项：模型的名字、源文件的 md5 和变换；Stage 的模型在 children 中。
/// </summary>
public class VisionStaticObjectInfo
{
    public VisionStaticObjectType Type;
    public string Name;
    public string md5;
    public TransformData transform;
    public List<VisionStaticObjectInfo> children = new List<VisionStaticObjectInfo>();

    internal static VisionStaticObjectInfo FromElement(ExposedTransform model)
    {
        return new VisionStaticObjectInfo
        {
            Type = VisionStaticObjectType.Element,
            Name = model.name,
            md5 = model.GetSourceMD5(),
            transform = TransformData.FromTransform(model.transform),
        };
    }

    /// <summary>
    /// 一组模型：group 下所有启用的模型都成为它的 children。
    /// </summary>
    internal static VisionStaticObjectInfo FromStage(Transform group)
    {
        var stage = new VisionStaticObjectInfo
        {
            Type = VisionStaticObjectType.Stage,
            Name = group.name,
            transform = TransformData.FromTransform(group),
        };
        // The search is recursive and only finds active models, so a model nested two levels down
        // becomes a direct child entry, flattening the group's hierarchy; a model on the group
        // object itself is included too.
        foreach (var model in group.GetComponentsInChildren<ExposedTransform>(false))
        {
            stage.children.Add(FromElement(model));
        }
        return stage;
    }
}
