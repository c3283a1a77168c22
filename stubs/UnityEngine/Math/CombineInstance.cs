// Stand-in for Unity's engine (UnityEngine.CombineInstance): one mesh part for Mesh.CombineMeshes. The
// project only allocates arrays of it, so it has no members.
namespace UnityEngine
{
    public struct CombineInstance
    {
    }
}
