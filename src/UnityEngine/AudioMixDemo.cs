/*
 * Declares AudioMixDemo, a MonoBehaviour with no members, in the UnityEngine namespace.
 */
namespace UnityEngine
{
    public class AudioMixDemo : MonoBehaviour
    {
        
    }
}
