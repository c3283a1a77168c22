/// <summary>
/// 静态场景中一项的种类：单个模型（Element），或一组模型组成的场景（Stage）。
/// </summary>
public enum VisionStaticObjectType
{
    Element,
    Stage,
}
