/*
 * A content range for a particle effect, with its transform, scale, looping, length, start offset
 * and a user note; it displays as the particle name.
 */
using Newtonsoft.Json.Linq;
using UnityEngine;

class ParticleClip : ContentRange
{
    public float scale;

    public TransformData transform;

    public string particleName;
    public int sceneId;
    public bool Loop;
    public float length;
    public string userTips;
    public float startoffset;

    internal override string GetDisplayText()
    {
        return particleName;
    }

    // 特效全路径
    public string ObjectPath;

    // 特效POOL的MD5
    public string LinkedMD5;
}
