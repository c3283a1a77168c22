/*
 * Declares an empty content type for general objects, and an abstract particle content whose
 * default prefab is a new empty GameObject.
 */
using UnityEngine;

public class ResourceContentObject : ResourceContent
{
    public ResourceContentObject()
    {
    }
}

public abstract class ResourceContentParticle
{
    public abstract string DisplayName { get; }

    public abstract string Source { get; }

    public virtual GameObject GetPrefab()
    {
        return new GameObject("Empty particle object");
    }
}
