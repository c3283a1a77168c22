/*
 * The JSON description of the static scene. UpdateObjectsInfo rebuilds the entries from the root's
 * active direct children, ListDependence collects the distinct model hashes, and reading from JSON
 * replaces the list with the parsed one.
 */
using System.Collections.Generic;
using LitJson;
using Vision.MovieDirector;

/// <summary>
/// 静态场景的描述文件（StaticScene.json）：场景根下的每一项和它们依赖的模型文件的 md5。
/// </summary>
public class VisionStaticObjectFile : VisionFileJsonSerialized
{
    public const string FileName = "StaticScene.json";

    public List<VisionStaticObjectInfo> objects = new List<VisionStaticObjectInfo>();

    public VisionStaticObjectFile()
    {
        Name = FileName;
    }

    [Ignore]
    public override bool MarkAsDirty => false;

    /// <summary>
    /// 按场景根现在的子物体重写描述：带模型组件的子物体是 Element，其余的子物体是 Stage。
    /// </summary>
    public void UpdateObjectsInfo(VisionStaticObject root)
    {
        objects.Clear();
        var t = root.transform;
        for (int i = 0; i < t.childCount; i++)
        {
            var child = t.GetChild(i);
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            var model = child.GetComponent<ExposedTransform>();
            // A direct child that carries a model becomes one Element; any other active child
            // becomes a Stage holding every active model below it.
            objects.Add(model ? VisionStaticObjectInfo.FromElement(model) : VisionStaticObjectInfo.FromStage(child));
        }
    }

    /// <summary>
    /// 所有模型源文件的 md5，重复的只列一次。
    /// </summary>
    public override List<string> ListDependence()
    {
        var md5s = new List<string>();
        foreach (var item in objects)
        {
            // A Stage contributes only its children's hashes, and an Element contributes its own.
            // Example: a Stage with models a and b plus an Element a gives [a, b].
            foreach (var info in item.Type == VisionStaticObjectType.Stage ? item.children : new List<VisionStaticObjectInfo> { item })
            {
                if (!string.IsNullOrEmpty(info.md5) && !md5s.Contains(info.md5))
                {
                    md5s.Add(info.md5);
                }
            }
        }
        return md5s;
    }

    protected override void onReadFromJson(string json)
    {
        var data = JsonMapper.ToObject<VisionStaticObjectFile>(json);
        // A file without an objects list yields an empty list, not null.
        objects = data.objects ?? new List<VisionStaticObjectInfo>();
    }
}
