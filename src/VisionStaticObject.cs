/*
 * The root of the static 3D scene, keeping a description that is created on first use beside its
 * child objects. PushNew adds a model both as a child and as an entry, while OnSaveFlush rebuilds
 * the whole description from the current children before writing it, so the saved entries follow
 * the children at save time. ListChildren and ComputeColliders look at active ExposedTransform
 * components at any depth below the root.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 静态 3D 场景的根：下面是导入的模型（Element）和整组载入的场景（Stage），
/// 它们的描述写在 Reference（StaticScene.json）中。
/// </summary>
public class VisionStaticObject : Battlehub.RTCommon.ExposeToEditor
{
    VisionStaticObjectFile reference;

    public VisionStaticObjectFile Reference
    {
        get
        {
            // Creating it lazily means a description exists even when none was read from a file.
            if (reference == null)
            {
                reference = new VisionStaticObjectFile();
            }
            return reference;
        }
    }

    /// <summary>
    /// 新场景的起点：一份空的描述。
    /// </summary>
    internal void CreateEntryStage()
    {
        Reference.objects.Clear();
    }

    /// <summary>
    /// 场景根下所有启用的模型。
    /// </summary>
    internal List<ExposedTransform> ListChildren()
    {
        // Inactive objects are excluded, and because the search is recursive, models nested inside
        // Stage groups are included.
        return new List<ExposedTransform>(GetComponentsInChildren<ExposedTransform>(false));
    }

    internal void PushNew(VisionStaticSceneElement element)
    {
        if (element.transform.parent != transform)
        {
            element.transform.SetParent(transform);
        }
        Reference.objects.Add(VisionStaticObjectInfo.FromElement(element));
    }

    /// <summary>
    /// 场景中是否已有模型。
    /// </summary>
    internal bool ContainsNotNullStage()
    {
        return ListChildren().Count > 0;
    }

    /// <summary>
    /// 按现在的子物体更新描述并写入文件。
    /// </summary>
    internal void OnSaveFlush()
    {
        Reference.UpdateObjectsInfo(this);
        Reference.Flush();
    }

    /// <summary>
    /// 所有模型的射线检测组件。
    /// </summary>
    internal IEnumerable<IVisionRaycastObject> ComputeColliders()
    {
        foreach (var model in ListChildren())
        {
            // Models without a collider list are skipped instead of failing the enumeration.
            if (model.myColliders == null)
            {
                continue;
            }
            foreach (var collider in model.myColliders)
            {
                yield return collider;
            }
        }
    }

    /// <summary>
    /// 卸载整个场景；销毁在帧末生效，所以等一帧再返回。
    /// </summary>
    internal IEnumerator Clear()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
        Reference.objects.Clear();
        yield return null;
    }
}
