/*
 * Scene content loaded from an asset bundle file, either at once or in a coroutine, and then
 * deployed into the level editor with its render settings. Both paths take the first GameObject in
 * the bundle as the scene, deactivate it and read an optional JSON config asset. They then pass
 * the scene and a hash id to Editor3D_LevelArt.lastEditor, and the hash id lets the editor match
 * its deployed scene back to this content. A preview image is read from a PNG file stored next to
 * the bundle.
 */
using System.Collections;
using System.IO;
using TalbevikCor.Unity;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using static Vision.MovieDirector.Editor;

/// <summary>
/// Mapped from the bundle's JSON config asset.
/// </summary>
public class SceneConfig
{
    public string scene;
    public LocalizedRenderSetting environment;
}

/// <summary>
/// 场景素材资源内容
/// </summary>
public abstract class ResourceContentScene : ResourceContent
{
    private Texture2D texture;
    private int HashId;

    public abstract void Destroy();

    public GameObject Scene { get; protected set; }
    public SceneConfig Config { get; set; }
    public string FileName { get; internal set; }

    internal void DeployScene()
    {
        if (!Scene)
        {
            Load();
        }

        // Stores this object's hash code so HashCodeEquals can match the editor's deployed scene;
        // the value stays 0 until a deploy happens.
        HashId = GetHashCode();
        Editor3D_LevelArt.lastEditor.Deploy(Scene, HashId);
        Editor3D_LevelArt.lastEditor.UpdateEnv(this.Config);
        Editor3D_LevelArt.lastEditor.UpdateXmlFile(this);
    }

    internal void DeploySceneAsync()
    {
        CoroutineHelper.PushCoroutine(LoadAsync());
    }

    private IEnumerator LoadAsync()
    {
        yield return new WaitForEndOfFrame();

        if (!Scene)
        {
            var fao = AssetBundle.LoadFromFileAsync(FileName);
            yield return waitForAoProgress(fao);
            var bundle = fao.assetBundle;
            onAssetbundleLoaded(bundle);
            bundle.Unload(false);
        }

        HashId = GetHashCode();
        Editor3D_LevelArt.lastEditor.Deploy(Scene, HashId);
        Editor3D_LevelArt.lastEditor.UpdateEnv(this.Config);
        Editor3D_LevelArt.lastEditor.UpdateXmlFile(this);
    }

    private IEnumerator waitForAoProgress(AsyncOperation ao)
    {
        while (!ao.isDone)
        {

            // Progress is halved, so the bar only runs from 0 to 0.5 while the bundle loads.
            Utility.DisplayProgressBar("加载中", "场景加载中", ao.progress * 0.5f);

            yield return new WaitForEndOfFrame();
        }
        
        Utility.ClearProgressBar();
    }

    internal void Load()
    {
        if (Scene) return;

        var bundle = AssetBundle.LoadFromFile(FileName);

        onAssetbundleLoaded(bundle);

        bundle.Unload(false);
    }

    private void onAssetbundleLoaded(AssetBundle bundle)
    {
        var objs = bundle.LoadAllAssets<GameObject>();
        if (objs.Length != 0)
        {
            Scene = objs[0];
        }

        //放入场景里,取消激活状态
        Scene.gameObject.SetActive(false);

        //释放内存
        objs = null;

        //加载配置
        var mConfig = bundle.LoadAsset<TextAsset>("config");
        if (mConfig)
        {
            try
            {
                // A config that fails to parse is ignored, and Config keeps its previous value.
                Config = LitJson.JsonMapper.ToObject<SceneConfig>(mConfig.text);
            }
            catch { }
        }
        else
        {
            TalbevikDebug.LogWarning("not config of scene loaded.");
        }
    }

    internal bool SceneObjectEquals(GameObject obj)
    {
        return Scene != null && Scene == obj;
    }

    internal bool HashCodeEquals(int hashCode)
    {
        return HashId == hashCode;
    }


    /// <summary>
    /// 本地存储在一个目录下
    /// </summary>
    internal void TryGetTexture(RawImage img)
    {
        if (!texture)
        {
            texture = new Texture2D(1, 1);
            texture.LoadImage(File.ReadAllBytes(FileName + ".png"));
        }

        img.texture = texture;

        var rectTrans = img.rectTransform;

        float width = 128;
        float height = 75;
        // Fits the preview into a 128 by 75 box. A 256 by 100 image is wider than 128/75, so it
        // becomes 128 by 50, and a square image becomes 75 by 75.
        float ration = width / height;
        Vector2 current = new Vector2(texture.width, texture.height);
        if (current.x / current.y > ration)
        {
            rectTrans.sizeDelta = new Vector2() { x = width, y = current.y / current.x * width };
        }
        else
        {
            rectTrans.sizeDelta = new Vector2() { x = height * current.x / current.y, y = height };
        }
    }
}
