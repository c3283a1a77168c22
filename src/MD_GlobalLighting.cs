/*
 * Creates a single global directional "Sun" light on demand and offers ways to copy, move or reset
 * it. The Light getter calls Init when no live instance exists. Init builds a "[Global-Lighting]"
 * object under the object tagged "root", adds a child with a directional Light, stores the
 * component in the static field, makes it RenderSettings.sun and then notifies the editor lighting
 * module. OnDestroy clears the static field, so the next access to Light builds a new one. Restore
 * swaps the project's lighting data for a new LightingData and applies its light values and
 * transform.
 */
using System;
using Vision.MovieDirector;
using static Vision.MovieDirector.Editor;
using UnityEngine;

public class MD_GlobalLighting : MonoBehaviour
{
    public static MD_GlobalLighting Light
    {
        get
        {
            // The Unity bool check treats a destroyed instance as missing too. If Init finds no
            // root it returns early, and this getter then returns null.
            if (!MD_GlobalLighting.p_Lighting) MD_GlobalLighting.Init();
            return MD_GlobalLighting.p_Lighting;
        }
    }
    private static MD_GlobalLighting p_Lighting;
    public Light MainLight;
    private void OnDestroy()
    {
        p_Lighting = null;
    }

    /// <summary>
    /// When no light is passed, MainLight is used. If both are null this throws rather than doing
    /// nothing.
    /// </summary>
    public void ApplyLightTransformData(TransformData data, Light light = null)
    {
        if (light == null)
            light = MainLight;
        if (light != null)
            data.WriteToTransform(light.transform);
        else
            throw new Exception("can not draw transform data from empty light.");
    }

    /// <summary>
    /// Only the properties listed below are copied onto MainLight, along with position and
    /// rotation. Any other Light setting keeps its current value.
    /// </summary>
    internal void CopyLight(Light light)
    {
        MainLight.color = light.color;
        MainLight.type = light.type;
        MainLight.intensity = light.intensity;
        MainLight.transform.rotation = light.transform.rotation;
        MainLight.transform.position = light.transform.position;
        MainLight.shadows = light.shadows;
        MainLight.shadowStrength = light.shadowStrength;
        MainLight.shadowResolution = light.shadowResolution;
        MainLight.shadowBias = light.shadowBias;
        MainLight.shadowNormalBias = light.shadowNormalBias;
        MainLight.shadowNearPlane = light.shadowNearPlane;
    }

    /// <summary>
    /// 某些系统级脚本执行的太迟，这里主动激活一下.
    /// </summary>
    public static void Init()
    {
        GameObject root = GameObject.FindGameObjectWithTag("root");
        // Without a root object nothing is created and p_Lighting stays null, so every later
        // access to Light tries Init again.
        if (!root)
        {
            Debug.LogError("NOT ROOT LOADED");
            return;
        }
        GameObject g = new GameObject("[Global-Lighting]");
        g.transform.SetParent(root.transform);


        GameObject lightground = new GameObject("Sun");
        lightground.transform.SetParent(g.transform);
        Light ls = lightground.gameObject.AddComponent<Light>();
        ls.type = LightType.Directional;

        // The static field is set before the finish notification. If that handler reads Light, it
        // gets this instance instead of running Init a second time.
        p_Lighting = g.AddComponent<MD_GlobalLighting>();
        p_Lighting.MainLight = ls;
        RenderSettings.sun = ls;

        Vision.MovieDirector.Editor.Lighting.OnLightInitFinished();
    }

    internal void Restore()
    {
        // The project's saved lighting is replaced by a fresh LightingData. Only its color, type,
        // intensity and transform are written back to MainLight.
        var data = new LightingData();
        Project.GlobalLighting = data;
        var ld = data.light;
        MainLight.color = ld.color;
        MainLight.type = ld.type;
        MainLight.intensity = ld.intensity;
        data.transform.WriteToTransform(MainLight.transform);
    }
}
