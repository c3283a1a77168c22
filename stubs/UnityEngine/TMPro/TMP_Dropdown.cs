// Stand-in for TextMeshPro's TMPro.TMP_Dropdown and TMP_SelectionCaret: components the project only finds, enables or disables.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable { }

    public class TMP_SelectionCaret : MaskableGraphic { }
}
