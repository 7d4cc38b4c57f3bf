using UnityEngine;
using UnityEngine.UI;

namespace DeckEdit
{
    /// <summary>
    ///  デッキ欄の単体デッキ名
    /// </summary>
    public class DeckNameObject : MonoBehaviour
    {
        public InputField m_InputField;

        /// <summary>
        /// Returns the field's current text, which may be edited and unconfirmed.
        /// </summary>
        public string GetName()
        {
            return this.m_InputField.text;
        }

        /// <summary>
        /// 入力ボタンの押下を設定する
        /// </summary>
        /// <param name="interactable"></param>
        public void SetButtonInteractable(bool interactable)
        {
            // Toggles the InputField itself, which is what makes the name editable.
            this.m_InputField.interactable = interactable;
        }

        /// <summary>
        /// 準備処理
        /// </summary>
        /// <param name="deckName"></param>
        public void Setup(string deckName)
        {
            // Assigning text here does not mark the name as entered by the user.
            this.m_InputField.text = deckName;
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
