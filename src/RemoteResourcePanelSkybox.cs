/// <summary>
/// Panel type for skybox assets, adding nothing to its base.
/// </summary>
public class RemoteResourcePanelSkybox : RemoteResourcePanelBase
{

}
