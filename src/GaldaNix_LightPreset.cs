using System;

/// <summary>
/// Lighting preset property of the global settings. Choosing a preset stores it in GlobalLighting
/// and calls UpdateGlobalLightingCalls, which applies it to the project.
/// </summary>
public class GaldaNix_LightPreset : Property<LightingData>
{
    /// <summary>
    /// The lighting last chosen.
    /// </summary>
    public static LightingData GlobalLighting { get; set; }

    public Action UpdateGlobalLightingCalls;

    public override string PropertyType => "lightpreset";

    public GaldaNix_LightPreset()
    {
        Get = () => GlobalLighting;
        Set = (value) =>
        {
            GlobalLighting = value;
            UpdateGlobalLightingCalls?.Invoke();
        };
    }
}
