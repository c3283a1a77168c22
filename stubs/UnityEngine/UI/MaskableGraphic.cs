// Stand-in for Unity's UnityEngine.UI.MaskableGraphic: a Graphic that masks may clip; nothing is drawn.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] bool m_Maskable = true;

        public bool maskable
        {
            get => m_Maskable;
            set
            {
                if (m_Maskable == value) return;
                m_Maskable = value;
                SetMaterialDirty();
            }
        }

        public virtual void RecalculateMasking()
        {
            SetMaterialDirty();
        }
    }
}
