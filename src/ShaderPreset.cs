/*
 * Constructing an instance with a material writes that material's shader name to the Unity
 * console.
 */
using System.Collections.Generic;
using TalbevikCor;
using LitJson;
using UnityEngine;
using Vision.MovieDirector;

//保持相应shader的相关原型文件。以便在 布局中使用快捷 风格
//适用于TMPRO
public class ShaderPreset
{
    private Dictionary<string, object> parms;

    public ShaderPreset(Material mat)
    {
        Debug.Log(mat.shader.name);
    }
}
