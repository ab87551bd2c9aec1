// Stand-in for the Unity engine's UI InputField: an editable text. Its text shows in its text component (the
// placeholder shows while it is empty); being selected (a click or tap on it) or ActivateInputField gives it the
// keyboard focus, and losing the focus (deselected or disabled) ends the edit, which runs the onEndEdit listeners
// with the text. While it has the focus, the characters typed on the keyboard go into it: Backspace takes the last
// one off and Return ends the edit.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum InputType
        {
            Standard = 0,
            AutoCorrect = 1,
            Password = 2
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        Text m_TextComponent;
        [SerializeField]
        Graphic m_Placeholder;
        [SerializeField]
        InputType m_InputType = InputType.Standard;
        [SerializeField]
        string m_Text = "";
        [SerializeField]
        SubmitEvent m_OnEndEdit = new SubmitEvent();

        bool focused;

        public string text
        {
            get { return m_Text; }
            set
            {
                m_Text = value ?? "";
                UpdateLabel();
            }
        }

        public Text textComponent
        {
            get { return m_TextComponent; }
            set
            {
                m_TextComponent = value;
                UpdateLabel();
            }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set
            {
                m_Placeholder = value;
                UpdateLabel();
            }
        }

        public InputType inputType
        {
            get { return m_InputType; }
            set
            {
                m_InputType = value;
                UpdateLabel();
            }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        void UpdateLabel()
        {
            if (m_TextComponent != null)
                m_TextComponent.text = m_InputType == InputType.Password ? new string('*', m_Text.Length) : m_Text;
            if (m_Placeholder != null)
                m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
        }

        /// <summary>Gives the field the keyboard focus.</summary>
        public void ActivateInputField()
        {
            if (m_TextComponent == null || !IsActive() || !IsInteractable())
                return;
            focused = true;
        }

        void DeactivateInputField()
        {
            if (!focused)
                return;
            focused = false;
            UpdateLabel();
            m_OnEndEdit.Invoke(m_Text);
        }

        protected virtual void LateUpdate()
        {
            if (!focused)
                return;
            foreach (var c in Input.inputString)
            {
                if (c == '\n' || c == '\r')
                {
                    DeactivateInputField();
                    return;
                }
                if (c == '\b')
                {
                    if (m_Text.Length > 0)
                        text = m_Text.Substring(0, m_Text.Length - 1);
                }
                else
                    text = m_Text + c;
            }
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
