using UnityEngine.EventSystems;

namespace TalbevikCor.Unity.UI
{
    /// <summary>
    /// 自定义 UI 组件的基类.
    /// </summary>
    public abstract class UIComponent : UIBehaviour
    {
    }
}
