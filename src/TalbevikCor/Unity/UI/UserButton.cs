using UnityEngine.EventSystems;

namespace TalbevikCor.Unity.UI
{
    /// <summary>
    /// 按钮: 跟踪鼠标进入, 按下与离开得到 buttonState; 不可交互时不响应点击, 状态为 Disabled.
    /// </summary>
    public class UserButton : Interactivable, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler
    {
        public bool interactable = true;

        bool m_Hovered;
        bool m_Pressed;

        public ButtonStates buttonState
        {
            get
            {
                if (!interactable)
                {
                    return ButtonStates.Disabled;
                }
                if (m_Pressed)
                {
                    return ButtonStates.Pressed;
                }
                return m_Hovered ? ButtonStates.HightLighted : ButtonStates.Normal;
            }
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (interactable)
            {
                base.OnPointerClick(eventData);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            m_Hovered = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            m_Hovered = false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            m_Pressed = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            m_Pressed = false;
        }
    }
}
