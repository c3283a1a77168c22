/*
 * Capture helper. R points the main camera at a new high-precision render texture sized from the
 * selected dropdown option. T renders the camera and saves TempRt as a PNG. Press R before T to
 * capture at a different resolution.
 */
using UnityEngine;

public class TestSnaperOutofCanvas : MonoBehaviour
{

	[SerializeField]
	UnityEngine.RenderTexture TempRt;

	[SerializeField]
	UnityEngine.UI.Dropdown resolutionOptions;

	[SerializeField]
	UnityEngine.UI.Text currentRenderedInfomation;

	// Update is called once per frame
	void Update()
	{
		if (UserInputUtility.GetDown(KeyCode.T))
		{
			Camera.main.Render();
			Texture2D snap = new Texture2D(TempRt.width, TempRt.height);
			RenderTexture temp = RenderTexture.active;
			// ReadPixels reads from the active render texture, so it is swapped in here and the
			// previous one is restored afterwards.
			RenderTexture.active = TempRt;
			snap.ReadPixels(new Rect(0, 0, TempRt.width, TempRt.height), 0, 0);
			RenderTexture.active = temp;
			byte[] bytes = snap.EncodeToPNG();
			// The snaps folder must already exist. The file name holds width, height and the
			// current game time.
			System.IO.File.WriteAllBytes(string.Format("snaps/{0}x{1}_Bj_{2}.png", TempRt.width, TempRt.height, Time.time), bytes);

			Debug.Log("Done 1");
		}

		if (UserInputUtility.GetDown(KeyCode.R))
		{
			// Every dropdown option must be a ResolutionOptions, or the cast gives null.
			var tag = resolutionOptions.options[resolutionOptions.value] as VisionEditorCameraView.ResolutionOptions;
			int width = tag.width;
			int height = tag.height;

			var hd_rt = RenderTexture.GetTemporary(width, height, 32, RenderTextureFormat.ARGBFloat, RenderTextureReadWrite.sRGB, 8, RenderTextureMemoryless.MSAA, VRTextureUsage.None, false);
			hd_rt.dimension = UnityEngine.Rendering.TextureDimension.Tex2D;
			hd_rt.isPowerOfTwo = false;
			hd_rt.useMipMap = false;
			hd_rt.autoGenerateMips = false;
			hd_rt.useDynamicScale = false;
			hd_rt.anisoLevel = 0;
			hd_rt.filterMode = FilterMode.Bilinear;

			TempRt = hd_rt;

			var temp = Camera.main;
			temp.targetTexture = hd_rt;
			temp.forceIntoRenderTexture = true;
			temp.depthTextureMode = DepthTextureMode.Depth;

			Debug.Log("Done 0");
		}
	}

}
