/*
 * Lets a 3D model asset be dragged into the scene. A drop either hands the local file to the
 * active 3D scene editor, or imports it, places the result at the hit point or view centre and
 * selects it.
 */
using Newtonsoft.Json;
using System;
using System.IO;

public class RemoteResourcePanel3DObjectsClip : EvravelAssetPanelClip
{
    protected override bool isDragDropModule { get => true; }

    public override void OnDrop(bool hashit, UnityEngine.RaycastHit info)
    {
        if (Editor3DSceneStatic.Editor.isActived)
        {
            Editor3DSceneStatic.Editor.Drop(GetLocalFileName());
            return;
        }

        Vision.MovieDirector.Editor.Setting.AllowDrop3DOntheGround = true;

        bool supportergodrop = hashit || Vision.MovieDirector.Editor.Setting.AllowDrop3DOntheGround;

        UnityEngine.Vector3 hitPoint = new UnityEngine.Vector3();

        if (supportergodrop)
        {
            // A ray hit gives the exact point; without one, the centre of the view is used.
            if (hashit)
                hitPoint = info.point;
            else
                hitPoint = VisionModelDeployer.ComputeViewCenterPosition();
            string uid = string.Empty;
            Action<NormalSceneObject3D> callback = (go) =>
            {
                var transform = go.transform;
                go.name = loadedAssetInfo.name;
                transform.position = hitPoint +  UnityEngine.Vector3.up * 0.01f;
                transform.rotation = UnityEngine.Quaternion.identity;
                VAEditor.Select(go.gameObject);
            };
            // uid is filled with the asset's md5 inside the loader before the import starts.
            loadGameobjectAsync(ref uid, callback);
        }
        else
        {
            TalbevikDebug.LogEditor("NOT PHYSIC OBJ");
        }
        return;
    }

    private void loadGameobjectAsync( ref string uid, Action<NormalSceneObject3D> callback)
    {
        string fileName = new FileInfo(GetLocalFileName()).FullName;
        // Format falls back to 'zip'. A profile format wins, else the URL's text after the last
        // dot is used, e.g. '.../chair.fbx' gives 'fbx'. If this throws, as on a null URL, 'zip'
        // is kept.
        string format = "zip";
        uid = loadedAssetInfo.md5;
        try {
            if (!string.IsNullOrEmpty(loadedAssetInfo.profile?.format))
            {
                format = loadedAssetInfo.profile.format;
            }
            else { 
                format = loadedAssetInfo.url.Substring(loadedAssetInfo.url.LastIndexOf('.') + 1);
            }
            
        } catch (Exception) {

        }

        if (!File.Exists(fileName))
        {
            // Without the local file nothing is imported, and the placement callback never runs.
            UnityEngine.Debug.LogError("未找到本地文件:" +uid +"," + fileName);
            return;
        }
        Vision.MovieDirector.Editor.Importer.ImportFile(fileName, callback, uid, format);
    }

    protected override void referenceFileAssetStatusChanged(RemoteAssetStatus arg0)
    {
        
    }

}
