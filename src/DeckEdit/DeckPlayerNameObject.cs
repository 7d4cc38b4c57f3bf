/*
 * Shows a player's name text and rank badge; Initialize sets both at once, and GetName reads the
 * text back.
 */
using UnityEngine.UI;
using System.Collections;
using General;
using UnityEngine;

namespace DeckEdit
{
    /// <summary>
    /// プレイヤーの名前を管理するクラス
    /// </summary>
    public class DeckPlayerNameObject : MonoBehaviour
    {
        public Text m_PlayerName;
        [SerializeField] GameObject m_RankArea;

        public string GetName()
        {
            return this.m_PlayerName.text;
        }

        /// <summary>
        /// 名前とランクを設定
        /// </summary>
        /// <param name="name"></param>
        /// <param name="rank"></param>
        /// <returns></returns>
        public IEnumerator Initialize(string name, int rank)
        {
            m_PlayerName.text = name;
            General.RankPrefabManger.SetRank(m_RankArea, rank);
            // Waits one frame before the coroutine ends.
            yield return null;
        }
    }
}
