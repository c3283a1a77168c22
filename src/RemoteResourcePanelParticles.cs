/// <summary>
/// Panel type for particle effect assets, adding nothing to its base.
/// </summary>
public class RemoteResourcePanelParticles : RemoteResourcePanelBase
{

}
