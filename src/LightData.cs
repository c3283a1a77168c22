/*
 * Holds a light's color, type and intensity as plain fields. FromLight copies them from a Unity
 * Light; the defaults are white, directional, intensity 1.
 */
using UnityEngine;

/// <summary>
/// 可序列化的灯光参数：颜色、类型和强度。
/// </summary>
public class LightData
{
    public Color color = Color.white;
    public LightType type = LightType.Directional;
    public float intensity = 1;

    public static LightData FromLight(Light light)
    {
        return new LightData
        {
            color = light.color,
            type = light.type,
            intensity = light.intensity,
        };
    }
}
