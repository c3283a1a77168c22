/*
 * Stores a shader property list as a ScriptableObject asset.
 */
using UnityEngine;

public class ShaderProfileScriptable : ScriptableObject
{
    public ShaderProfileProperty[] properties;
}
