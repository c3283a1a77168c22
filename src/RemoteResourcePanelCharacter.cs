/// <summary>
/// Panel type for character assets, adding nothing to its base.
/// </summary>
public class RemoteResourcePanelCharacter : RemoteResourcePanelBase
{

}
