/*
 * Extension helpers that turn Assimp vectors into Unity vectors; toVector2 keeps X and Y and drops
 * Z.
 */
using Assimp;
using UnityEngine;

public static class AssimpUtilHelper
{
    public static Vector2 toVector2(this Assimp.Vector3D v) //with z,but no use;
    {
        return new UnityEngine.Vector2(v.X, v.Y);
    }

    public static UnityEngine.Vector3 toVector3(this Assimp.Vector3D v)
    {
        return new UnityEngine.Vector3(v.X, v.Y, v.Z);
    }
}
