/// <summary>
/// 着色器属性的值类型，对应 ShaderProfilePropertyValue 的各个构造。
/// </summary>
public enum ShaderProfilePropertyType
{
    Float,
    Vector2,
    Vector4,
    Color,
}
