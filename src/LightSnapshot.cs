/*
 * Copies a set of a Unity Light's properties into a plain object at the moment TakeShot is called,
 * so the values stay as they were even after the light changes. Cookie and flare are reference
 * types, so the snapshot holds references to the same texture and flare objects rather than
 * separate ones.
 */
using System;
using UnityEngine;
using DataReferenceIdentify = System.RuntimeFieldHandle;

/// <summary>
/// 灯光截图，每一个灯光的截图只能算是他捕捉时的状态。
/// </summary>
public class LightSnapshot
{




    /// <summary>
    /// Reads each property once from light, which must not be null; properties TakeShot does not
    /// assign keep their default values.
    /// </summary>
    public static LightSnapshot TakeShot(Light light)
    {
        return new LightSnapshot
        {
            spotAngle = light.spotAngle,
            shadowBias = light.shadowBias,
            flare = light.flare,
            range = light.range,
            intensity = light.intensity,
            cookie = light.cookie,
            cookieSize = light.cookieSize,
            cullingMask = light.cullingMask,
            layerShadowCullDistances = light.layerShadowCullDistances,
            bakingOutput = light.bakingOutput,
            bounceIntensity = light.bounceIntensity,
            color = light.color,
            colorTemperature = light.colorTemperature,
            lightShadowCasterMode = light.lightShadowCasterMode,
            shadowCustomResolution = light.shadowCustomResolution,
            shadowNearPlane = light.shadowNearPlane,
            shadowNormalBias = light.shadowNormalBias,
            shadows = light.shadows,
            shadowStrength = light.shadowStrength,
            type = light.type,
        };
    }


    public LightShadowCasterMode lightShadowCasterMode { get; set; }

    public float shadowRadius { get; set; }

    public float shadowAngle { get; set; }

    public LightShadows shadows { get; set; }

    public float shadowStrength { get; set; }

    public float[] layerShadowCullDistances { get; set; }

    public float cookieSize { get; set; }

    public Texture cookie { get; set; }

    public Vector2 areaSize { get; set; }

    public LightmapBakeType lightmapBakeType { get; set; }

    /// <summary>
    /// Layer bit mask as used by Light.cullingMask: bit n set means objects on layer n are lit.
    /// </summary>
    public int cullingMask { get; set; }

    public LightBakingOutput bakingOutput { get; set; }

    public float range { get; set; }

    public Flare flare { get; set; }

    public LightType type { get; set; }

    public float spotAngle { get; set; }

    public Color color { get; set; }

    public float colorTemperature { get; set; }

    public float bounceIntensity { get; set; }


    public int shadowCustomResolution { get; set; }

    public float shadowBias { get; set; }

    public float shadowNormalBias { get; set; }

    public float shadowNearPlane { get; set; }

    public float intensity { get; set; }
}
