/// <summary>
/// 远程素材面板 (角色, 音频, 3D 对象, 天空盒, 舞台, 粒子...) 的共同基类: 每个子类是一个在线素材面板,
/// 按 Inspector 里设置的素材种类和素材项模板查询并画出素材.
/// </summary>
public class RemoteResourcePanelBase : EvravelAssetPanel
{
}
