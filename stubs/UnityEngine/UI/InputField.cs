// Stand-in for Unity's UnityEngine.UI.InputField: text checked by content type and character limit, focus and caret;
// onValueChanged when the text changes, onEndEdit when editing ends (Return, read through Input, ends it).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType
        {
            Standard = 0,
            IntegerNumber = 2,
            DecimalNumber = 3
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Text m_TextComponent;
        [SerializeField] ContentType m_ContentType = ContentType.Standard;
        [SerializeField] int m_CharacterLimit;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] protected string m_Text = string.Empty;

        int m_CaretPosition;
        bool m_AllowInput;

        public Text textComponent
        {
            get => m_TextComponent;
            set { m_TextComponent = value; UpdateLabel(); }
        }

        public ContentType contentType
        {
            get => m_ContentType;
            set => m_ContentType = value;
        }

        public int characterLimit
        {
            get => m_CharacterLimit;
            // As in Unity, the limit holds for the text set from now on; the current text stays.
            set => m_CharacterLimit = Math.Max(0, value);
        }

        public SubmitEvent onEndEdit => m_OnEndEdit;

        public OnChangeEvent onValueChanged => m_OnValueChanged;

        public OnValidateInput onValidateInput { get; set; }

        public string text
        {
            get => m_Text;
            set => SetText(value, true);
        }

        public bool isFocused => m_AllowInput;

        public int caretPosition => m_CaretPosition;

        // As Unity: no NULs, no line breaks or tabs on one line, every character through the validation, then the limit.
        void SetText(string value, bool sendCallback)
        {
            if (m_Text == value) return;
            m_Text = InputRules.Filter(value, m_CharacterLimit, onValidateInput != null ? (Func<string, int, char, char>)onValidateInput.Invoke : null,
                m_ContentType == ContentType.IntegerNumber, m_ContentType == ContentType.DecimalNumber);
            m_CaretPosition = Math.Min(m_CaretPosition, m_Text.Length);
            UpdateLabel();
            if (sendCallback) m_OnValueChanged.Invoke(m_Text);
        }

        void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
        }

        public void MoveTextEnd(bool shift)
        {
            m_CaretPosition = m_Text.Length;
        }

        // Focuses the field for editing and makes it the selected object.
        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable() || m_AllowInput) return;
            m_AllowInput = true;
            m_CaretPosition = m_Text.Length;
            var es = EventSystem.current;
            if (es != null && es.currentSelectedGameObject != gameObject && !es.alreadySelecting) es.SetSelectedGameObject(gameObject);
        }

        // Ends editing: onEndEdit gets the text.
        public void DeactivateInputField()
        {
            if (!m_AllowInput) return;
            m_AllowInput = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        // Return or Enter on the focused one-line field ends editing.
        protected virtual void LateUpdate()
        {
            if (m_AllowInput && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))) DeactivateInputField();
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
