/*
 * Converters read an Assimp scene in Process, and the generic base exposes the typed result as
 * Object.
 */
using Assimp;
using UnityEngine;

namespace Obsolute
{
    public abstract class AssimpConverter<T> : AssimpConverter
    {
        public virtual T Object { get; protected set; }
    }

    public abstract class AssimpConverter
    {
        public abstract void Process(Scene scene);
    }
}
