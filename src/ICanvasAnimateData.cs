using UnityEngine;
using Vision.Assets;

/// <summary>
/// 动画类型一级分类
/// </summary>
public class ICanvasAnimateData : VisionAsset<ICanvasAnimate>
{
  
}
