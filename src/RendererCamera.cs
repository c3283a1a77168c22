/*
 * Serializable wrapper holding one Camera so it can sit in serialized lists.
 */
using System;
using UnityEngine;

/// <summary>
/// 视频采集中参与渲染的一个相机，按列表顺序依次画到同一张目标纹理上。
/// </summary>
[Serializable]
public class RendererCamera
{
    public Camera camera;
}
