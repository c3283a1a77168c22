// Stand-in for Knife.PostProcessing.OutlineRegister (an outline post-effect): marks its object's renderers for
// an outline while enabled, in the colour OutlineTint. Plain: SetDirty would hand the effect the new state;
// nothing is drawn.
using UnityEngine;

namespace Knife.PostProcessing
{
    public class OutlineRegister : MonoBehaviour
    {
        public Color OutlineTint = Color.white;

        public void SetDirty()
        {
        }
    }
}
