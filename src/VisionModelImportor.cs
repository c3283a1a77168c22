/*
 * A preview-and-import window for 3D model files. A coroutine parses the file with Assimp and
 * turns it into textures, materials, meshes and a GameObject on the invisible preview layer. A
 * hidden camera and light render only that layer into a RenderTexture shown on the preview image.
 * The slider orbits that camera, the text panel lists size and counts, and the import button
 * converts the preview object into a scene object and hands it to the deployer for placement. The
 * preview object is owned through activedObject: replacing it destroys the old one, while setting
 * it to null passes ownership on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assimp;
using Talbevik.Graphic3D;
using Talbevik.Graphic3D.IntermediateData;
using TalbevikCor.Unity;
using UnityEngine;
using UnityEngine.UI;
using Vision;
using Vision.Assets;
using Material = UnityEngine.Material;
using Matrix4x4 = UnityEngine.Matrix4x4;
using Texture = UnityEngine.Texture;
using Scene = Assimp.Scene;
using Vector3 = UnityEngine.Vector3;
using Mesh = UnityEngine.Mesh;
using EmbeddedTexture = Assimp.EmbeddedTexture;
using MaterialProperty = Talbevik.Graphic3D.IntermediateData.MaterialProperty;

#pragma warning disable CS0618 // Type or member is obsolete

public partial class VisionModelImportor : IVisionWindow
{
    private static VisionModelImportor singleton;
    [SerializeField]
    private Button reimport;
    [SerializeField]
    private InputField scaleInputField;
    [SerializeField]
    private Button cancelButton;
    [SerializeField]
    private Button importButton;
    [SerializeField]
    private Text modelInfoText;
    [SerializeField]
    RawImage previewImage;
    [SerializeField]
    private GameObject cullMask;
    Camera renderCamera;
    [SerializeField]
    Slider angleProvider;
    /// <summary>
    /// Combined renderer bounds of the current preview object. OnGameObjectLoaded sets them, and
    /// the info text and camera framing read them.
    /// </summary>
    Bounds bounce;
    private float importScale = 1;
    private bool importedModelOverheight;
    private Light activeLight;
    private GameObject m_activedObject;
    private GameObject activedObject
    {
        get
        {
            return m_activedObject;
        }
        set
        {
            // Only a non-null assignment destroys the previous object, immediately and even if it
            // is an asset. Assigning null drops the reference and leaves the object alive.
            if (value && m_activedObject)
            {
                DestroyImmediate(m_activedObject, true);
            }
            m_activedObject = value;
        }
    }

    private ResourceContentObjectFile activeContent;

    protected override void Start()
    {
        base.Start();
        CreateCamera();
        singleton = this;
        Deactive();
        RegisterEvent();
        // Sets the field to 50, so the input shows the fbx suggestion before any file is loaded.
        ComputeSuggestScale(".fbx");
        scaleInputField.text = importScale.ToString();
    }

    private void OnDestroy()
    {
        singleton = null;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // A preview object still held here was never imported, so it is destroyed along with the
        // window.
        if (activedObject)
        {
            Debug.LogWarning("Object not cloc, will destroy now.");
            Destroy(activedObject);
        }
    }

    private void RegisterEvent()
    {
        cancelButton.onClick.AddListener(CancelBtnClicked);
        importButton.onClick.AddListener(ImportModel);

        angleProvider.onValueChanged.AddListener(angleValueChanged);
        reimport.onClick.AddListener(ReImportFile);
    }

    private void ReImportFile()
    {
        Active();
        cullMask.SetActive(true);
        if (activedObject != null)
        {
            Destroy(activedObject);
        }
        // Reuses activeContent, so a file must already have been loaded once. The scale field is
        // read again inside the coroutine, which is how an edited scale takes effect.
        CoroutineHelper.PushCoroutine(ImportModelScene(activeContent));
    }

    private void ImportModel()
    {
        var visionNormalObject = VisionImporterUtil.ApplyGameObjectComponents(activedObject);
        visionNormalObject.SetSourceInfo(activeContent.ReferenceFile, activeContent.Extension);
        // The object's Start builds its transform animator on the next frame, so the deployer is
        // handed it shortly after, as the editor's importer does.
        CoroutineHelper.DoInLater(() => VisionModelDeployer.Enable(visionNormalObject.TransformAnimateComponent), 0.1f);
        visionNormalObject.SetImportScale(importScale);
        // Clearing through the setter hands the object to the scene without destroying it, and
        // keeps OnDisable from removing it.
        activedObject = null;
        Deactive();
    }



    private void CancelBtnClicked()
    {
    }

    private void CreateCamera()
    {
        GameObject publicCamera = new GameObject("InVisibleCamera");
        Camera cameraRaw = publicCamera.AddComponent<Camera>();
        cameraRaw.clearFlags = CameraClearFlags.SolidColor;
        // The camera sees only the preview layer, so scene objects never appear in the preview.
        cameraRaw.cullingMask = LayerMask.GetMask(LayerMask.LayerToName(Global.CONST.__LAYER_INVISIBLE_PREVIEW));
        publicCamera.transform.SetParent(transform);
        var previewRect = previewImage.rectTransform.rect;
        // Sized once from the preview rect at creation, truncated to whole pixels. Resizing the
        // image later does not resize the texture.
        var rt = RenderTexture.GetTemporary((int)previewRect.size.x, (int)previewRect.size.y);
        cameraRaw.targetTexture = rt;
        previewImage.texture = rt;
        renderCamera = cameraRaw;
        // 为相机物体添加Light 避免看不见物体
        GameObject lightObject = new GameObject("invisibleLight");
        lightObject.transform.SetParent(publicCamera.transform);
        lightObject.transform.localPosition = Vector3.zero;
        lightObject.transform.localEulerAngles = Vector3.zero;
        activeLight = lightObject.AddComponent<Light>();
        // 平行光
        activeLight.type = LightType.Directional;
        activeLight.intensity = 1.0f;
        // 不投射阴影
        activeLight.shadows = LightShadows.None;
        // The light follows the camera as a child and lights only the preview layer.
        activeLight.cullingMask = cameraRaw.cullingMask;
    }

    public void loadModelFile(string fileName)
    {
        // The path is relative to the process working directory. A copy already present under the
        // same file name is kept and reused, so a second "chair.fbx" from another folder loads the
        // first copy.
        string dest = new FileInfo("Data_RT/Objects/" + Path.GetFileName(fileName)).FullName;
        if (File.Exists(dest) == false)
            Storage.Copy(fileName, dest, true);

        activeContent = new ResourceContentObjectFile(dest);
        ReImportFile();
    }

    public static void LoadModelFile(string fileName)
    {
        // Needs Start to have set the singleton.
        singleton.loadModelFile(fileName);
    }

    public void loadModelFile(ResourceContentObjectFile content, Action<string> onError)
    {
        Active();
        cullMask.SetActive(true);
        // Errors from reading or parsing the file are caught inside ImportModelScene and shown in
        // the info text; they are not passed to onError.
        try
        {
            activeContent = content;
            CoroutineHelper.PushCoroutine(ImportModelScene(content));
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            onError?.Invoke("<color=red>fail</color>");
        }
    }

    IEnumerator ImportModelScene(ResourceContentObjectFile content)
    {
        string formart = content.Extension.ToLower();
        // The suggestion is overwritten below whenever the field parses as a whole number, so "50"
        // stays 50 even for an .obj file. A value like "2.5" fails to parse and the suggestion is
        // used.
        ComputeSuggestScale(formart);
        var actionScale = importScale;
        Scene scene;
        try
        {
            if (int.TryParse(scaleInputField.text, out var val))
            {
                importScale = val;
            }

            if (importScale < 1)
            {
                importScale = 1;
                scaleInputField.text = importScale.ToString();
            }

            // Mesh building receives the inverse of the import scale, e.g. 50 gives 0.02.
            actionScale = 1 / importScale;
            AssimpContext importer = new AssimpContext();
            using (var strm = System.IO.File.OpenRead(content.ReferenceFile))
            {
                scene = importer.ImportFileFromStream(strm);
            }

        }
        catch (Exception e)
        {
            modelInfoText.text = "<color=red>不支持的文件类型," + e.Message + "</color>";
            importButton.interactable = false;
            // On failure the cull mask set by the caller stays shown, and any change already made
            // to importScale is kept.
            yield break;
        }


        // A scene without meshes ends the import quietly: no message is shown, the cull mask stays
        // up and the import button keeps its state.
        if (!scene.HasMeshes)
        {
            yield break;
        }
        // Parsing and object building run on separate frames.
        yield return null;

        List<EmbeddedTexture> textures_1 = scene.Textures;
        Texture2D[] textures = new Texture2D[0];
        if (textures_1 != null)
        {
            var numTextures = scene.TextureCount;
            textures = new Texture2D[numTextures];
            // Texture slots follow Assimp's embedded-texture order, which is the index the texture
            // query below resolves.
            for (var i = 0; i < numTextures; i++)
            {
                VisionImporterUtil.CreateTexture(textures_1, textures, i);
            }
        }
        // materials
        Material[] materials_0 = new Material[0];
        var defaultMat = Global.Data.GetNamedAssets<Material>("defaultMesh");
        if (scene.HasMaterials)
        {
            var materialDescription = HraphicUtil.GetMaterials(scene);
            var materialCount = scene.MaterialCount;
            // TextureQuery is a static hook that maps an index to this import's textures,
            // returning null when the index is out of range. It is set only around the material
            // loop and cleared right after it.
            MaterialProperty.TextureQuery = (index) =>
            {
                Debug.Log("Get TexIndex :" + index);
                if (index < textures.Length)
                {
                    return textures[index];
                }
                else
                {
                    return null;
                }
            };
            materials_0 = new Material[materialCount];
            for (var i = 0; i < materialCount; i++)
            {
                VisionImporterUtil.UpdateMaterialProperties(materials_0, defaultMat, materialDescription, i);
            }
        }
        MaterialProperty.TextureQuery = null;
        // 贴图转化结束

        Mesh[] meshes_0 = new Mesh[0];

        var meshDatas = HraphicUtil.GetMeshDatas(scene);


        var meshCount = meshDatas.Length;
        meshes_0 = new Mesh[meshCount];

        // Mesh
        var reference = Path.GetFileNameWithoutExtension(content.ReferenceFile);
        for (var i = 0; i < meshCount; i++)
        {
            VisionImporterUtil.updateMeshData(meshes_0, meshDatas, reference, i, actionScale);
        }

        // The root is named after the file and placed under the scene root. A single mesh goes
        // straight onto the root; several meshes become one child each on the preview layer.
        GameObject layerObject = new GameObject(reference);
        layerObject.transform.SetParent(VAEditor.Scene.Root.Root.transform);
        var layer = Global.CONST.__LAYER_INVISIBLE_PREVIEW;
        if (meshCount == 1)
        {
            VisionImporterUtil.ceateSingleMesh(scene, materials_0, defaultMat, meshes_0, layerObject);
        }// 按照childObject添加
        else
        {
            for (var i = 0; i < meshCount; i++)
            {
                VisionImporterUtil.createChildObject(scene, materials_0, defaultMat, meshes_0, layerObject, layer, i);
            }
        }

        // Only the root's layer is set here; each child's layer is passed to createChildObject.
        layerObject.layer = layer;
        // Must run before UpdateLogString, which reads the bounds this computes.
        OnGameObjectLoaded(layerObject);
        modelInfoText.text = UpdateLogString(scene, meshDatas);
        importButton.interactable = true;
    }



    void ComputeSuggestScale(string formart)
    {
        // The check is case-sensitive and accepts the extension with or without the dot.
        // ImportModelScene passes a lowercased extension, so ".FBX" also gets 50.
        if (formart == ".fbx" || formart == "fbx")
        {
            importScale = 50;
        }
        else
        {
            importScale = 1;
        }
    }
    private string UpdateLogString(Scene scene, MeshDataProvider[] meshDatas)
    {
        importedModelOverheight = false;
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // Also publishes the size to the deployer's static weight.
        var size = VisionModelDeployer.weight = bounce.size;
        var maxValue = Mathf.Max(size.x, size.y, size.z);
        // Oversize means the longest side exceeds 10.01, while GetModelHeightString turns the
        // height red from 10. A height of 10.005 is therefore shown red with no warning.
        importedModelOverheight = maxValue > 10.01f;
        sb.AppendLine(GetModelHeightString(size));
        sb.AppendLine("长度x宽度: " + size.x.ToString("0.00") + "x" + size.z.ToString("0.00") + " 米");
        var meshCount = 0;
        foreach (var item in scene.Meshes)
        {
            meshCount += item.VertexCount;
        }
        sb.AppendLine($"顶点数量:{meshCount}");
        int count = 0;
        foreach (var item in meshDatas)
        {
            foreach (var value in item.data.Triangless)
            {
                count += value.Length;
            }
        }
        // Sums the index counts over all submeshes at three indices per triangle; 36 + 6 indices
        // give 14 triangles.
        count = count / 3;
        sb.AppendLine($"三角形数量:{count}");
        sb.AppendLine($"材质数量:{scene.MaterialCount}");
        sb.AppendLine($"UV:1");
        sb.AppendLine($"动画:0");
        sb.AppendLine($"贴图数量: {scene.TextureCount}\n"
            + $"贴图格式: 'unknow'");
        if (importedModelOverheight)
        {
            sb.AppendLine($"<color=red><b>{GetOversizeWarningString()}</b></color>");
            // The truncated tenth of the longest side; 25.3 suggests 2.
            sb.AppendLine($"建议导入比例<color=red><b>{(int)(maxValue / 10.0f)}</b></color>");
        }
        return sb.ToString();
    }

    private object GetOversizeWarningString()
    {
        return "导入的模型单边长度超过10m, 请注意是否需要调整尺寸";
    }

    private string GetModelHeightString(Vector3 size)
    {
        if (size.y < 10)
        {
            return "模型高度: " + size.y.ToString("0.00") + " 米";
        }
        return "模型高度: <color=red>" + size.y.ToString("0.00") + " 米</color>";
    }

    private void OnGameObjectLoaded(GameObject obj)
    {
        // 模型加载完成
        activedObject = obj;
        cullMask.gameObject.SetActive(false);
        var renderers = obj.GetComponentsInChildren<Renderer>();
        // Needs at least one renderer; the bounds are a union that starts from the first.
        bounce = renderers[0].bounds;
        for (var i = 1; i < renderers.Length; i++)
        {
            bounce = UnityTools.Add(bounce, renderers[i].bounds);
        }
        ViewCenterBy(obj);
    }

    private void angleValueChanged(float arg0)
    {
        if (activedObject)
        {
            ViewCenterBy(activedObject);
        }
    }

    private void ViewCenterBy(GameObject obj)
    {
        var size = bounce.size;
        var maxValue = Mathf.Max(size.x, size.y, size.z);

        var ang = angleProvider.value;
        // Slider 0 puts the camera at 45°. Sin and cos of 45° times 1.41 are about 1, so the
        // offset is about (1, 1, 1) times the longest side: 1.41 times it horizontally and once
        // vertically.
        ang += 45;
        var rad = Mathf.PI * ang / 180.0f;
        var z = Mathf.Sin(rad) * 1.41f;
        var x = Mathf.Cos(rad) * 1.41f;
        // The offset is taken from the object's pivot, but the camera aims at the bounds center,
        // which therefore sits at the middle of the view.
        renderCamera.transform.position = new Vector3(z, 1, x) * maxValue + obj.transform.position;
        renderCamera.transform.LookAt(bounce.center);
    }
}
