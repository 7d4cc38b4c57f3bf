/*
 * Shows one entry of the age verification list: Initialize sets its text, and the image keeps what
 * was assigned in the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Shop
{
    /// <summary>
    /// 年齢認証GroupItemのコントローラ
    /// </summary>
    public class AgeListItem : MonoBehaviour
    {
        #region Unity Editor Members

        /// <summary>年齢認証リストのアイテムイメージ</summary>
        [Tooltip("年齢認証リストのアイテムイメージ")]
        [SerializeField]
        private Image m_image;

        /// <summary>注意テキスト</summary>
        [Tooltip("テキスト")]
        [SerializeField]
        private Text m_text;

        #endregion Unity Editor Members

        #region public Methods

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="i_string">表示する文字列</param>
        public void Initialize(string i_string)
        {
            // Only the text is set; m_image is not changed by this method.
            m_text.text = i_string;
        }

        #endregion public Methods
    }
}
