using System;
using UnityEngine;

/// <summary>
/// 模型导入器：异步导入一个文件，完成后把生成的物体交给回调；状态由调用方轮询。
/// </summary>
public interface IVisionImportor
{
    float Progress { get; }
    string Message { get; }
    bool Error { get; }
    bool IsDone { get; }
    void ImportFile(string filename, Action<GameObject> callback, string title = "", string filetype = "fbx");
    void Abort();
}
