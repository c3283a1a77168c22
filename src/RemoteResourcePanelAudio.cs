/// <summary>
/// Panel type for audio assets, adding nothing to its base.
/// </summary>
public class RemoteResourcePanelAudio : RemoteResourcePanelBase
{

}
