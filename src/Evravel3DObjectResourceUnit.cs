/*
 * Asset panel entry that, on click and once its local file is ready, imports the zipped 3D model.
 * The import result arrives in createCallback, which places the object in front of the main camera
 * and adds colliders. It also records the source file, puts the object under a shared root and
 * selects it in the runtime editor. The static root and editor reference last across clicks until
 * RunClear.
 */
using UnityEngine;
using System.IO;
using Battlehub.RTCommon;

public class Evravel3DObjectResourceUnit : EvravelAssetPanelClip
{
	static IRTE rte = null;
	static Plane ground = new Plane(Vector3.up, Vector3.zero);

	static IVisionImportor importor;
	internal static Transform root;

	protected override void OnPointerClicked()
	{
		loadCheckerIfItNotLoaded();
		if (assetChecker.CheckAssetStatusAndGetReadyLocalFile())
			LoadGameObjects();
	}

	internal static void CheckEnv()
	{
		if (rte == null) rte = IOC.Resolve<IRTE>();

		if (root == null)
		{
			root = new GameObject("[root]").transform;
			root.gameObject.AddComponent<Battlehub.RTCommon.ExposeToEditor>();
		}
	}
	/// <summary>
	/// 离开场景前销毁共享的根物体, 下次 CheckEnv 重新创建.
	/// </summary>
	internal static void RunClear()
	{
		if (root != null) Object.Destroy(root.gameObject);
		root = null;
		rte = null;
	}
	void LoadGameObjects()
	{
		CheckEnv();
		if (importor == null) importor = new Evravel3DObjectResourceUnitLoader();
		var filename = new FileInfo(GetLocalFileName()).FullName;
		importor.ImportFile(filename, createCallback, loadedAssetInfo.name, "zip");
	}

	void createCallback(GameObject obj)
	{
		if (obj == null) return;
		Debug.Log("加载完了.");
		var camera = Camera.main;
		obj.transform.SetParent(root);
		{
			//放置.
			Ray ray = new Ray(camera.transform.position, camera.transform.forward);
			Vector3 hitPoint = ray.GetPoint(3);
			// Uses the first physics hit if there is one. Otherwise it uses the ground plane at
			// y=0, capped at 10 units, so a hit at 25 places the object at 10. With neither, the
			// object goes 3 units ahead.
			if (Physics.Raycast(ray, out var hit))
			{
				hitPoint = hit.point;
			}
			else if (ground.Raycast(ray, out var len))
			{
				if (len > 10)
				{
					len = 10;
				}
				hitPoint = ray.GetPoint(len);
			}
			obj.transform.position = hitPoint;
		}

		// Each mesh gets a MeshCollider so that later physics raycasts can hit the imported
		// object.
		foreach (var smr in obj.transform.GetComponentsInChildren<MeshFilter>())
		{
			var tcollider = smr.gameObject.AddComponent<MeshCollider>();
			tcollider.sharedMesh = smr.sharedMesh;
		}
		var ets = obj.gameObject.AddComponent<ExposedTransform>();
		obj.transform.SetParent(root);
		obj.name = loadedAssetInfo.name;
		ets.File = GetLocalFileName();
		rte.Selection.activeObject = obj;
	}
}
