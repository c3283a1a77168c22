/*
 * Declares a tool that acts on a transform through Begin, Update and End, plus readiness and
 * finish checks.
 */
using UnityEngine;

/// <summary>
/// 通用操作工具接口
/// </summary>
public interface IViewTool
{
    void Begin(Transform vctmb);
    void End(Transform vctmb);
    void Update(Transform vctmb);
    bool isReadyStart();
    bool isFinished();
}
