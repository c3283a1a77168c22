/// <summary>
/// A memberless panel that the drawer shows when cleared, paired with a memberless content type.
/// </summary>
public class ResourcesPanelEmpty : ResourcesPanel<StringContent>
{

}
public class StringContent : ResourceContentDrawer
{

}
