/*
 * Each frame, moves the cube to the first masked hit along
 * UserInputUtility.mainCameraToScreenPointRay. The reach is the cube's own renderer-derived
 * distance times boundsRatio, which A and D shrink or grow by 15 percent. The static hit helpers
 * filter hits either by SceneObjectMono tag or by layer mask. Both return the point at full reach
 * when nothing qualifies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TalbevikCor.Unity;
using System.Linq;

public class ObjectDeployHelper : MonoBehaviour
{
    [SerializeField]
    private Transform cube = null;


    [SerializeField]
    private LayerMask mask;

    [SerializeField]
    [Range ( 1 , 100 )]
    private float maxDistance = 10.0f;

    [SerializeField]
    [Range ( 0.2f , 20 )]
    private float boundsRatio = 1.0f;

    private void Update () {
        // 计算模型可显示摆放的距离
        maxDistance = GetPreferDistanceOfView ( cube.gameObject ) * boundsRatio;

        cube.position = ComputeViewHitPoint ( maxDistance , mask , Camera.main );

        if ( Input.GetKeyDown ( KeyCode.A ) ) {
            boundsRatio *= 0.85f;
        }
        if ( Input.GetKeyDown ( KeyCode.D ) ) {
            boundsRatio *= 1.15f;
        }
    }

    /// <summary>
    /// 计算视角在指定目标中的点
    /// </summary>
    /// <param name="maxDistance">射线最大长度</param>
    /// <param name="flags"> 可计算的mask</param>
    /// <param name="camera"></param>
    /// <returns></returns>
    public static Vector3 ComputeViewHitPoint ( float maxDistance , VisionObjectTag[] flags , Camera camera = null ) {
        if ( !camera ) camera = Camera.main;

        var ray = camera.ScreenPointToRay ( UserInputUtility.MousePosition );
        var res = Physics.RaycastAll ( ray , maxDistance ).OrderBy ( h => h.distance ).ToArray ();
        if ( res.Length > 0 ) {
            var tagsList = new List<VisionObjectTag> ( flags );
            // RaycastAll results come in no set order, so they are sorted by distance and the
            // first tagged hit found is the nearest one.
            for ( int i = 0,c = res.Length ; i < c ; i++ ) {
                var hit = res [ i ];
                var obj = hit.transform.GetComponentInParent<SceneObjectMono> ();
                // Hits with no SceneObjectMono in their parents, or with a tag not in flags, are
                // skipped rather than ending the search.
                if ( obj && tagsList.Contains ( obj.Tag ) ) {
                    return hit.point;
                }
            }
        }
        return ray.GetPoint ( maxDistance );
    }

    public static Vector3 ComputeViewHitPoint ( float maxDistance , int mask , Camera camera = null ) {
        if ( !camera ) camera = Camera.main;

        var ray = UserInputUtility.mainCameraToScreenPointRay;
        if ( Physics.Raycast ( ray , out var hit , maxDistance , mask ) ) {
            return hit.point;
        }
        return ray.GetPoint ( maxDistance );
    }

    /// <summary>
    /// 获取以及生成对象的显示摆放的距离
    /// </summary>
    /// <param name="root"></param>
    /// <returns></returns>
    public static float GetPreferDistanceOfView ( GameObject root ) {
        // A missing root, or one with no renderers, gives 0.
        if ( !root ) return 0.0f;

        var renderers = root.GetComponentsInChildren<Renderer> ();
        if ( renderers.Length == 0 ) return 0.0f;

        // Folds every renderer's bounds into the first with Add; for example, a combined size of 2
        // by 1 by 4 gives 4 × 1.5 = 6.
        var bounds = renderers [ 0 ].bounds;
        for ( int i = 1 ; i < renderers.Length ; i++ ) {
            bounds = bounds.Add ( renderers [ i ].bounds );
        }
        var size = bounds.size;
        return Mathf.Max ( size.x , size.y , size.z ) * 1.5f;
    }
}
