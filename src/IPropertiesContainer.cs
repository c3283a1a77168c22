using System.Collections.Generic;

/// <summary>
/// Container interface for grouping related properties.
/// </summary>
public interface IPropertiesContainer : ICollection<IProperty>, IEnumerator<IProperty>, IList<IProperty>
{
    /// <summary>
    /// Collection of properties in this container
    /// </summary>
    ICollection<IProperty> properties { get; }

    /// <summary>
    /// Add multiple properties to this container
    /// </summary>
    /// <param name="collection">Properties to add</param>
    void AddRange(IEnumerable<IProperty> collection);

    /// <summary>
    /// Get the next property in the container for drawing
    /// </summary>
    /// <returns>Next property to draw</returns>
    IProperty DrawNext();
}
