/*
 * Holds a single copied deck for copy and paste in deck editing, reached through the lazily
 * created Instance. Copy stores a fresh snapshot of the current deck and raises the flag, while
 * Clear lowers only the flag. IsEnabledCopy requires both the snapshot and the flag.
 */
using UnityEngine;

namespace DeckEdit
{
    /// <summary>
    /// コピー＋ペースト機能を管理するクラス
    /// </summary>
    public class DeckCopyController
    {
        #region シングルトン
        private DeckCopyController() { }
        private static DeckCopyController m_instance = null;
        public static DeckCopyController Instance 
        { 
            get 
            {
                if (m_instance == null)
                {
                    m_instance = new DeckCopyController();
                }
                return m_instance;
            }
            private set
            { }
        }
        #endregion 

        // コピーして保持しているデッキ情報
        private static UserDeckData CopyDeckData;

        private bool m_IsEnabledCopy { get; set; }

        /// <summary>
        /// コピーする
        /// </summary>
        public void Copy()
        {
            // 今のデッキ情報をコピーしておく
            UserDeckData copyDeckData = UserDeckDataManager.Instance.CurrentDeckData;
            // A new UserDeckData is filled by CopyDeckData, so the stored copy is a separate
            // object from CurrentDeckData.
            CopyDeckData = new UserDeckData();
            CopyDeckData.CopyDeckData(copyDeckData);
            m_IsEnabledCopy = true;
        }

        /// <summary>
        /// コピーをクリアする
        /// </summary>
        public void Clear()
        {
            // Keeps the stored deck, so GetCopyDeckInfo still returns it after Clear; only
            // IsEnabledCopy turns false.
            m_IsEnabledCopy = false;
        }

        /// <summary>
        /// コピーしたデッキ情報を返す
        /// </summary>
        /// <returns></returns>
        public UserDeckData GetCopyDeckInfo()
        {
            return CopyDeckData;
        }

        /// <summary>
        /// コピーが押下されているか
        /// </summary>
        /// <returns></returns>
        public bool IsEnabledCopy()
        {
            return CopyDeckData != null && m_IsEnabledCopy;
        }
    }
}
