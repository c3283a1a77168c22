/// <summary>
/// Interface for objects that provide properties to display in the Properties Panel.
/// </summary>
public interface IPropertiesProvider
{
    /// <summary>
    /// Identifier for this provider in the Properties Panel
    /// </summary>
    string PannelIdentity { get; }

    /// <summary>
    /// Get all properties exposed by this provider
    /// </summary>
    /// <returns>Array of exposed properties</returns>
    IProperty[] GetProperties();

    /// <summary>
    /// Called when properties are activated in the Properties Panel
    /// </summary>
    void OnPropertiesPanelActive();

    /// <summary>
    /// Called when properties are deactivated in the Properties Panel
    /// </summary>
    void OnPropertiesPanelDeactive();
}
