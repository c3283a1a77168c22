/*
 * Ray-tests scene objects through their own VisionRaycastComponent children rather than through
 * physics colliders. RayCastAll checks each target's child components and records at most one
 * result per target. CastAll runs it over the editor's scene objects, and OptimizeList then
 * removes locked objects unless the settings allow them and sorts the results by distance. A
 * separate static-object path collects level-editor colliders, static scene colliders and the
 * components of locked objects, and returns hits nearest first. CastAll_Obsolete and
 * HitTestSurface use Unity physics instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 可以进行射线检测的对象
/// 之后编辑器里的各式控件都可以参与射线碰撞运算，而不是整一个MousePress
/// </summary>
public interface IVisionRaycastObject
{
    /// <summary>
    /// 进行射线测试
    /// </summary>
    /// <param name="ray"></param>
    /// <param name="hitinfo"></param>
    /// <returns></returns>
    bool IntersectRay(Ray ray, out RaycastHit hitinfo);
}

/// <summary>
/// Base for components that answer ray tests themselves; the parent is stored untyped so the
/// generic subclass can expose it as any reference type.
/// </summary>
public abstract class VisionRaycastComponent : MonoBehaviour, IVisionRaycastObject
{
    public abstract bool IntersectRay(Ray ray, out RaycastHit hitinfo);

    protected object parent_obj { get; set; }

    internal void SetParent(object parent)
    {
        // A null parent is logged as an error but is still stored.
        if (parent == null) Debug.LogError("搞锤子, 对象为null");
        parent_obj = parent;
    }
}


/// <summary>
/// 使用MeshFilter的射线检测组件
/// </summary>
public abstract class VisionRaycastComponent<T> : VisionRaycastComponent where T : class
{
    /// <summary>
    /// The value is null when the stored parent is not a T, because the cast uses as.
    /// </summary>
    public T parent
    {
        get
        {
            return parent_obj as T;
        }

        protected set { parent_obj = value; }
    }

    internal void SetParent(T parent)
    {
        base.SetParent(parent);
    }
}


/// <summary>
/// 使用meshfilter的
/// </summary>
public static class VisionRaycastHelper
{
    /// <summary>
    /// Only the first hitting child of each target, in GetComponentsInChildren order, sets that
    /// target's distance. If child A hits at 5 and child B at 2 and A comes first, the result
    /// records 5. Results keep target order and are not sorted.
    /// </summary>
    public static List<RayCastResult<T>> RayCastAll<T>(Ray ray, List<T> targets) where T : Component
    { 
        var list1 = new List<RayCastResult<T>>();
        List<T> hashset = new List<T>();
        foreach (var _c in targets)
        {
            var listinner = _c.GetComponentsInChildren<VisionRaycastComponent>();
            foreach (var c in listinner)
            {
                RaycastHit hit;
                if (c.IntersectRay(ray, out hit))
                {
                    // The list stops a target that appears twice in targets, or that has several
                    // hitting children, from being added more than once.
                    if (!hashset.Contains(_c))
                    {
                        hashset.Add(_c);
                        var result = new RayCastResult<T>
                        {
                            item = _c,
                            HitDistance = hit.distance,
                        };
                        list1.Add(result);
                    }
                }
            }   
        }
        
        return list1;
    }
    /// <summary>
     /// 射线, 射线碰撞所有物体
     /// 注意, 这里的返回结果是碰撞可能的列表, 即需要处理锁定物体, 还有 碰撞层级的问题.
     /// </summary>
     /// <param name="ray"></param>
     /// <returns></returns>
    internal static List<RayCastResult<SceneObjectMono>> CastAll(Ray ray)
    {
        // The result is neither filtered nor sorted; OptimizeList handles locking and ordering.
        return RayCastAll(ray, VAEditor.SceneObjectMonos);
    }

    /// <summary>
    /// 旧的方式, 使用collider射线检测
    /// </summary>
    /// <param name="ray"></param>
    /// <returns></returns>
    internal static List<RayCastResult<SceneObjectMono>> CastAll_Obsolete(Ray ray) { 
        var list1 = new List<RayCastResult<SceneObjectMono>>();
        List<SceneObjectMono> hashset = new List<SceneObjectMono>();
        var monos = VAEditor.SceneObjectMonos;
        {
            var count = monos.Count;
            for (int i = 0; i < count; i++)
            {
                // 把蒙皮的射对象抓出来
                if(monos[i] is SceneObjectBehaviour e && e.CastsSkinned != null)
                {
                    var arr = e.CastsSkinned;
                    var length = arr.Length;
                    for(int j = 0; j < length; j++)
                    {
                        // This runs before Physics.RaycastAll below, so each skinned cast has been
                        // updated with this ray before the physics query.
                        arr[j].UpdateColliderInfo(ray);
                    }
                }
                
            }
        }
        // RaycastAll returns hits in no guaranteed order, so an object's recorded distance comes
        // from whichever of its hits is reached first.
        var results = Physics.RaycastAll(ray);
        {
            var count = results.Length;
            for (int i = 0; i < count; i++)
            {
                // Hits on colliders that have no SceneObjectBehaviourCast are skipped.
                var cast = results[i].transform.GetComponent<SceneObjectBehaviourCast>();
                if(cast && !hashset.Contains(cast.parent))
                {
                    hashset.Add(cast.parent);
                    var result = new RayCastResult<SceneObjectMono>
                    {
                        item = cast.parent,
                        HitDistance = results[i].distance
                    };
                    list1.Add(result);
                }
            }
        }
        return list1;
    }

    /// <summary>
    /// 优化返回列表，移除锁定的物体，按照顺序升级
    /// </summary>
    /// <param name="list"></param>
    /// <returns></returns>
    internal static void OptimizeList(List<RayCastResult<SceneObjectMono>> list)
    {
        // Locked objects are removed only when the setting forbids selecting them; otherwise they
        // stay and the sort can only push them back.
        if (!Vision.MovieDirector.Editor.Setting.CanselectLockItem)
        {
            list.RemoveAll(testLockObject);
        }
        list.Sort(sortListByHitDistance);
    }

    /// <summary>
    /// 检查锁定对象
    /// </summary>
    /// <param name="com"></param>
    internal static bool TestLockObject(SceneObjectMono com)
    {
        // A missing or destroyed object is treated as locked, so OptimizeList drops it as well.
        if(!com || com.Locked)
        {
            return true;
        }
        return false;
    }

    static bool testLockObject(RayCastResult<SceneObjectMono> obj)
    {
        return TestLockObject(obj.item);
    }
    static int sortListByHitDistance(RayCastResult<SceneObjectMono> x, RayCastResult<SceneObjectMono> y)
    {
        if(Vision.MovieDirector.Editor.Setting.NotlockedObjectSelectedFirst)
        {
            // Locked hits are scaled by 100. A locked object at 1 (scaled to 100) sorts after an
            // unlocked object at 50 but before one at 150.
            var xx = x.HitDistance * (x.item.Locked ? 100 : 1);
            var yy = y.HitDistance * (y.item.Locked ? 100 : 1);
            return xx.CompareTo(yy);
        }
        else
        {
            return x.HitDistance.CompareTo(y.HitDistance);
        }
        
    }

    internal static bool HittestStaticObjects(Ray ray, out RaycastHit hitinfo)
    {
        // Only the nearest hit is kept; on a miss hitinfo is a default RaycastHit.
        bool isHit = HittestStaticObjects(ray, ComputeAllStaticColliders(), out RaycastHit[] hits);
        if (isHit)
        {
            hitinfo = hits[0];
            return isHit;
        }

        hitinfo = new RaycastHit();
        return isHit;
    }

    internal static bool HittestStaticObjects(Ray ray, IVisionRaycastObject[] colliders, out RaycastHit[] hits)
    {
        // A null array gives an empty hits array and false.
        if(colliders == null){
            hits = new RaycastHit[0];
            return false;
        }
        List<RaycastHit> hitslist = new List<RaycastHit>();
        foreach(var c in colliders)
        {
            RaycastHit hit;
            if(c.IntersectRay(ray, out hit))
            {
                hitslist.Add(hit);
            }
        }
        // Hits are sorted ascending, so hits[0] is the nearest, which the single-hit overload
        // relies on.
        hitslist.Sort((x, y) => { return x.distance.CompareTo(y.distance); });
        hits = hitslist.ToArray();
        return hits.Length != 0;
    }

    internal static IVisionRaycastObject[] ComputeAllStaticColliders()
    {
        // The list is rebuilt on every call, and Editor3D_LevelArt.lastEditor must be set.
        List<IVisionRaycastObject> objlist = new List<IVisionRaycastObject>();
        // 所有关卡编辑器上的碰撞箱
        objlist.AddRange(Editor3D_LevelArt.lastEditor.GetColliders());
        // 场景中的碰撞箱
        objlist.AddRange(Editor3D_LevelArt.lastEditor.GetStaticSceneColliders());
        // 所有锁定物体的碰撞箱
        foreach (var obj in VAEditor.SceneObjectMonos)
        {
            if (obj.Locked)
            {
                // Locked objects act as static obstacles here, while OptimizeList can remove them
                // from selection.
                var vc = obj.GetComponentsInChildren<VisionRaycastComponent>();
                objlist.AddRange(vc);
            }
        }
        return objlist.ToArray();
    }

    /// <summary>
    /// search for gimozmo since all object's collider had been disabled(weired thing here)
    /// </summary>
    internal static bool Raycast(this IEnumerable<Collider> colliders, Ray ray, out RaycastHit[] hits, float distance = float.MaxValue)
    {
        // Each collider is tested on its own with Collider.Raycast up to distance, and hits are
        // sorted nearest first; a null sequence gives an empty array and false.
        if (colliders == null)
        {
            hits = new RaycastHit[0];
            return false;
        }

        var hitsli = new List<RaycastHit>();
        foreach(Collider c in colliders)
        {
            RaycastHit hit;
            if (c.Raycast(ray, out hit, distance))
            {
                hitsli.Add(hit);
            }
        }
        hitsli.Sort((x, y) => { return x.distance.CompareTo(y.distance); });
        hits = hitsli.ToArray();
        return hits.Length != 0;
    }

    /// <summary>
    /// 射出缝幢物体， 包括碰撞箱
    /// </summary>
    internal static bool HitTestSurface(Ray ray, out RaycastHit hitinfo)
    {
        // This uses scene physics up to 65535 units and returns only the nearest collider hit.
        return Physics.Raycast(ray, out hitinfo, 65535f);
    }
}
