// Stand-in for Knife.PostProcessing.OutlineRegister (the Knife outline post-effect asset): marks its
// object's renderers for an outline. Plain: while enabled it is on the list of outlines the effect
// would draw, and SetDirty hands the effect the current tint; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Knife.PostProcessing
{
    public class OutlineRegister : MonoBehaviour
    {
        internal static readonly List<OutlineRegister> Registered = new List<OutlineRegister>();

        public Color OutlineTint = Color.white;

        /// <summary>The tint the effect draws with, taken from OutlineTint at the last SetDirty.</summary>
        internal Color DrawnTint { get; private set; } = Color.white;

        private void OnEnable()
        {
            if (!Registered.Contains(this)) Registered.Add(this);
            SetDirty();
        }

        private void OnDisable()
        {
            Registered.Remove(this);
        }

        public void SetDirty()
        {
            DrawnTint = OutlineTint;
        }
    }
}
