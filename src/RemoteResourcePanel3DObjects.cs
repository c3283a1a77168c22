/// <summary>
/// Panel type for 3D object assets, adding nothing to its base.
/// </summary>
public class RemoteResourcePanel3DObjects : RemoteResourcePanelBase
{

}
