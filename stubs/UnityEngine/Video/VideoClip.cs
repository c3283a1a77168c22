// Stand-in for UnityEngine.Video.VideoClip (UnityEngine.VideoModule): a video asset. Nothing is decoded, so it
// carries no frames.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
    }
}
