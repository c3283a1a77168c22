// Stand-in for TextMeshPro's TMPro.TMP_InputField: text checked by content type, focus, and the Return key (read through Input) submitting;
// onValueChanged when the text changes, onSubmit on Return. Nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// Focus starts at once and needs no text component or font, whereas TextMeshPro's field
    /// returns when there is no text component with a font, and turns focus on only at its next
    /// LateUpdate.
    /// </summary>
    public class TMP_InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType
        {
            Standard = 0,
            DecimalNumber = 3
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] protected TMP_FontAsset m_GlobalFontAsset;
        [SerializeField] protected Scrollbar m_VerticalScrollbar;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] Color m_CaretColor = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f);
        [SerializeField] Color m_SelectionColor = new Color(168f / 255f, 206f / 255f, 255f / 255f, 192f / 255f);
        [SerializeField] SubmitEvent m_OnSubmit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] protected string m_Text = string.Empty;

        bool m_AllowInput;

        public TMP_Text textComponent
        {
            get => m_TextComponent;
            set { m_TextComponent = value; UpdateLabel(); }
        }

        // Setting it gives the text component that font too.
        public TMP_FontAsset fontAsset
        {
            get => m_GlobalFontAsset;
            set
            {
                m_GlobalFontAsset = value;
                if (m_TextComponent != null && value != null) m_TextComponent.font = value;
            }
        }

        public Scrollbar verticalScrollbar
        {
            get => m_VerticalScrollbar;
            set => m_VerticalScrollbar = value;
        }

        public ContentType contentType
        {
            get => m_ContentType;
            set => m_ContentType = value;
        }

        public Color caretColor
        {
            get => m_CaretColor;
            set => m_CaretColor = value;
        }

        public Color selectionColor
        {
            get => m_SelectionColor;
            set => m_SelectionColor = value;
        }

        public SubmitEvent onSubmit
        {
            get => m_OnSubmit;
            set => m_OnSubmit = value;
        }

        public OnChangeEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public string text
        {
            get => m_Text;
            set
            {
                var filtered = InputRules.Filter(value, 0, null, false, m_ContentType == ContentType.DecimalNumber);
                if (m_Text == filtered) return;
                m_Text = filtered;
                UpdateLabel();
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public bool isFocused => m_AllowInput;

        void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable() || m_AllowInput) return;
            m_AllowInput = true;
            var es = EventSystem.current;
            if (es != null && es.currentSelectedGameObject != gameObject && !es.alreadySelecting) es.SetSelectedGameObject(gameObject);
        }

        // Ends editing; with clearSelection the field also stops being the selected object.
        public void DeactivateInputField(bool clearSelection = false)
        {
            m_AllowInput = false;
            var es = EventSystem.current;
            if (clearSelection && es != null && es.currentSelectedGameObject == gameObject && !es.alreadySelecting) es.SetSelectedGameObject(null);
        }

        // Return or Enter on the focused field submits its text and ends editing.
        protected virtual void LateUpdate()
        {
            if (!m_AllowInput) return;
            // Only these two keys are read. Typed characters never change the text here, unlike
            // TextMeshPro's field, which edits its text from key events while it is focused.
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                m_OnSubmit.Invoke(m_Text);
                DeactivateInputField();
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }
    }
}
