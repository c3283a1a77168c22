// Stand-in for RenderHeads.Media.AVProMovieCapture's MotionBlur: frames accumulated into one texture.
// Plain: holds the state a capture reads.
using UnityEngine;

namespace RenderHeads.Media.AVProMovieCapture
{
    public class MotionBlur : MonoBehaviour
    {
        public bool IsFrameAccumulated { get; set; }
        public RenderTexture FinalTexture { get; set; }
    }
}
