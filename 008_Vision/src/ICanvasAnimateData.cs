using UnityEngine;
using Vision.Assets;
using Vision.Editor;

/// <summary>
/// 动画类型一级分类
/// </summary>
public class ICanvasAnimateData : VisionAsset<ICanvasAnimate>
{
  
}
