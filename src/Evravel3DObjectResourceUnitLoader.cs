using System;
using System.IO;
using UnityEngine;

/// <summary>
/// 素材库 3D 素材的加载器: 下载的素材是 zip 压缩的 FBX 时按 zip 读, 否则按文件自己的扩展名读.
/// </summary>
public class Evravel3DObjectResourceUnitLoader : VisionImportorTrilibSilence
{
    public override void ImportFile(string filename, Action<GameObject> callback, string title = "", string filetype = "fbx")
    {
        if (Evravel3DModelUtil.checkModelType(filename) == EvravelModelType.ZippedFbx)
        {
            filetype = "zip";
        }
        else if (Path.HasExtension(filename))
        {
            filetype = Path.GetExtension(filename).TrimStart('.').ToLowerInvariant();
        }
        base.ImportFile(filename, callback, title, filetype);
    }
}
