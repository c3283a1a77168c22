/*
 * Texture content holding a display name, an id and the texture itself.
 */
using UnityEngine;

public class ResourceContentTexture : ResourceContent
{
    public string DisplayName;
    public string TextureID;
    public Texture texture;
}
