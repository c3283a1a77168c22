/*
 * Abstract base for content origins: each one reports a type name, builds its content, and can be
 * recreated from a type name plus JSON.
 */
using System;

public abstract class ContentSource
{
    public abstract string Type { get; }
    public abstract ResourceContent GetContent();

    internal static ContentSource CreateWithJson(string type, string json)
    {
        // Type.GetType must resolve the stored name, and the type needs a parameterless
        // constructor for Activator.
        ContentSource source = Activator.CreateInstance(System.Type.GetType(type)) as ContentSource;
        source.SetJson(json);
        return source;
    }
    protected abstract void SetJson(string json);
}
