// Stand-in for Unity's UnityEngine.UI.MaskableGraphic: a Graphic that masks may clip; nothing is drawn.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
        public virtual void RecalculateMasking()
        {
            SetMaterialDirty();
        }
    }
}
