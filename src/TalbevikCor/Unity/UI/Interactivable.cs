using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TalbevikCor.Unity.UI
{
    /// <summary>
    /// 能被鼠标点击的 UI 物体; 点击时发出 OnMouseClicked.
    /// </summary>
    public class Interactivable : MonoBehaviour, IPointerClickHandler
    {
        public event Action<PointerEventData> OnMouseClicked;

        protected virtual void Start()
        {
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            OnMouseClicked?.Invoke(eventData);
        }
    }
}
