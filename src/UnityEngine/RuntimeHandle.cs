/*
 * Declares RuntimeHandle as a subclass of BaseHandle that adds no members.
 */
namespace UnityEngine 
{
    using Battlehub.RTHandles;
    using Vision.MovieDirector;

    public class RuntimeHandle : BaseHandle
    {
    }
}
