using UnityEngine;

/// <summary>
/// 一种编辑器相机的操控方式. 多个操控方式时按 Weight 排先后; InCtrl 为 true 表示它正在操控,
/// Handle 每帧移动相机 cam 并更新视点中心, 返回是否动过.
/// </summary>
public interface IViewContoller
{
    int Weight { get; }

    bool InCtrl();

    bool Handle(Transform cam, ref Vector3 viewCenter);

    void UpdateDestinate(Transform transform);
}
