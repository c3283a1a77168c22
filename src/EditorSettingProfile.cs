/// <summary>
/// Plain holder pairing a group name with a properties provider.
/// </summary>
public class EditorSettingProfile {
    public string Group;
    IPropertiesProvider property;
}
