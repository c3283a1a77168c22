/*
 * Picks a converter from the lowercased name of a type or from a string. Only "mesh" and "mesh0"
 * are recognized, both giving AssimpConverterMesh0, and any other name returns null.
 */
using UnityEngine;

namespace Obsolute
{
    public class AssimpConverterFactory
    {
        public AssimpConverter<T> GetConverter<T>()
        {
            string tplStr = typeof(T).Name.ToLower();
            if ("mesh" == tplStr)
            {
                // The as cast yields null unless T is UnityEngine.Mesh, the type
                // AssimpConverterMesh0 produces.
                return new AssimpConverterMesh0() as AssimpConverter<T>;
            }
            else
            {
                Debug.LogError("UnknowType:" + tplStr);
                return null;
            }
        }
        public AssimpConverter GetConverter(string type)
        {
            string tplStr=type.ToLower();
            if ("mesh0" == tplStr)
            {
                return new AssimpConverterMesh0();
            }
            return null;
        }
    }
}
