/*
 * Checks where Evravel3DObjectResourceUnit puts a loaded model. It is placed where the main
 * camera's view ray meets the ground, but no more than 10 units along the view, under the unit's
 * static root. It gets a MeshCollider, takes the asset's name and becomes the runtime editor's
 * selection. The static root and the unit's state are cleared in finally.
 */
using Battlehub.RTCommon;
using Battlehub.RTEditor;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class ObjectPlacementTests
{
    static Transform Root() => (Transform)UiKit.Get(typeof(Evravel3DObjectResourceUnit), "root");

    [Fact]
    public void ALoadedModelLandsWhereTheViewMeetsTheGroundAtMostTenAheadAndIsSelected()
    {
        var editor = new GameObject("runtime editor").AddComponent<RuntimeEditor>();
        var view = new GameObject("main camera");
        view.tag = "MainCamera";
        view.AddComponent<Camera>();
        var unitHost = new GameObject("unit", typeof(RectTransform));
        unitHost.SetActive(false);
        var unit = unitHost.AddComponent<Evravel3DObjectResourceUnit>();
        // The asset info points at a local port and is only used for its name; createCallback is
        // called directly with ready-made objects.
        UiKit.Set(unit, "activeObject", new TelvarelAssetInfo { name = "木椅", url = "http://127.0.0.1:9/chair.zip", md5 = "c0ffee" });
        try
        {
            UiKit.Call(typeof(Evravel3DObjectResourceUnit), "CheckEnv");
            view.transform.position = new Vector3(0, 2, 0);
            view.transform.eulerAngles = new Vector3(30, 0, 0);
            var chair = GameObject.CreatePrimitive(PrimitiveType.Cube);
            // The cube's own collider is removed, so the MeshCollider checked below must have been
            // added by the placement code.
            Object.DestroyImmediate(chair.GetComponent<Collider>());
            UiKit.Call(unit, "createCallback", chair);
            // Worked example: a camera at height 2 pitched 30 degrees down meets the ground at z =
            // 2 / tan 30° ≈ 3.464 and y = 0.
            Assert.Equal((0f, 3.464f), (chair.transform.position.y, (float)System.Math.Round(chair.transform.position.z, 3)));
            Assert.Same(Root(), chair.transform.parent);
            Assert.Equal("木椅", chair.name);
            Assert.NotNull(chair.GetComponent<MeshCollider>());
            Assert.Same(chair, editor.Selection.activeObject);

            // 几乎水平的视线: 地面交点很远, 只放到前方 10 处
            view.transform.eulerAngles = new Vector3(1, 0, 0);
            var lamp = new GameObject("lamp");
            UiKit.Call(unit, "createCallback", lamp);
            // At 1 degree the ground hit would be about 2 / tan 1° ≈ 115 ahead, so the lamp is
            // expected 10 along the view. Its z is then 10 times the forward's z component.
            Assert.Equal(view.transform.forward.z * 10, lamp.transform.position.z, 3);
        }
        finally
        {
            var root = Root();
            // Root is read before RunClear so the root object can still be destroyed afterwards.
            UiKit.Call(typeof(Evravel3DObjectResourceUnit), "RunClear");
            if (root) Object.DestroyImmediate(root.gameObject);
            Object.DestroyImmediate(unitHost);
            Object.DestroyImmediate(view);
            Object.DestroyImmediate(editor.gameObject);
        }
    }
}
