/*
 * Shows the scene's trilight ambient colours in three HDR colour drawers. Each drawer is bound
 * through getter and setter lambdas straight to RenderSettings.
 */
using UnityEngine;

public class GaldaNixDrawer_AmbientLighting : TalbevikCor.PropertyDrawer<GaldaNix_AmbientTriHDR>
{
    [SerializeField]
    private GaldaNixDrawer_ColorHDR sky;
    [SerializeField]
    private GaldaNixDrawer_ColorHDR ambient;
    [SerializeField]
    private GaldaNixDrawer_ColorHDR ground;
    protected override void onSetProperty()
    {
        FieldText.text = "氛围光 (Advance.Features)";

        // With Trilight set, the sky, equator and ground colours are the ones used for ambient
        // light.
        RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Trilight;

        var skyValue = RenderSettings.ambientSkyColor;
        var ambiValue = RenderSettings.ambientEquatorColor;
        var gounValue = RenderSettings.ambientGroundColor;

        // The getters read RenderSettings on every call, so UpdateDisplay shows the live scene
        // colours. The setters write them and then call markAsValueWasSet.
        sky.SetColorRef(() => RenderSettings.ambientSkyColor, c => { RenderSettings.ambientSkyColor = c; markAsValueWasSet(); });
        ambient.SetColorRef(() => RenderSettings.ambientEquatorColor, c =>{ RenderSettings.ambientEquatorColor = c; markAsValueWasSet(); });
        ground.SetColorRef(() => RenderSettings.ambientGroundColor, c =>{ RenderSettings.ambientGroundColor = c; markAsValueWasSet(); });
        sky.UpdateDisplay();
        ambient.UpdateDisplay();
        ground.UpdateDisplay();
    }

    void markAsValueWasSet()
    {
    }

}
