/*
 * Instantiates a prefab under prefabRoot at 5x scale, replacing any earlier preview, and hands the
 * instance back through creation. It moves the instance and its active renderers to layer 10, then
 * points renderCamera at a new temporary render texture, which it returns.
 */
using UnityEngine;

public class VisionRuntimePreview : MonoBehaviour
{
    [SerializeField] Transform prefabRoot;
    GameObject preview;
    [SerializeField] Camera renderCamera;
	public Texture SetOn(GameObject prefab,int width,int height,ref GameObject creation)
	{
		if (preview)
		{
			Destroy(preview.gameObject);
		}
		creation = preview = Instantiate(prefab, prefabRoot);
		preview.transform.localPosition = Vector3.zero;
		preview.transform.localRotation = Quaternion.identity;
		preview.transform.localScale = new Vector3(5, 5, 5);
		preview.gameObject.SetActive(true);

		preview.layer = 10;

		foreach (var rr in preview.GetComponentsInChildren<Renderer>())
		{
			rr.gameObject.layer = 10;
		}


		// Uses 24-bit depth and linear ARGB32 with 2x MSAA; the texture comes from RenderTexture's
		// temporary pool.
		var rendertexture = RenderTexture.GetTemporary(width, height, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear, 2, RenderTextureMemoryless.MSAA, VRTextureUsage.None, false);

		renderCamera.targetTexture = rendertexture;

		return rendertexture;
	}
}
