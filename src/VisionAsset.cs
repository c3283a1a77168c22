/*
 * A named asset with an id and a thumbnail. The generic form keeps a sample instance of T and
 * returns its settable CustomThumbnail.
 */
using UnityEngine;
using System.Security.Cryptography;

public class VisionAsset
{
    public string Name;
    public string GUID;

    public virtual Texture thumbnail { get; }
}
public class VisionAsset<T> : VisionAsset
{
    public Texture2D CustomThumbnail { get; set; }
    public override Texture thumbnail { get { return CustomThumbnail; } }
    public T sampleInstance;
}
