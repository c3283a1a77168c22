/*
 * Results arrive only through the callback; filetype defaults to "fbx" and title to an empty
 * string.
 */
using System;
using UnityEngine;

/// <summary>
/// 模型导入器：异步导入一个文件，完成后把生成的物体交给回调；Abort 放弃正在进行的导入。
/// </summary>
public interface IVisionImportor
{
    void ImportFile(string filename, Action<GameObject> callback, string title = "", string filetype = "fbx");
    void Abort();
}
