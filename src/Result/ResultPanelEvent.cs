/*
 * Gives the result flow the same Initialize, StartResult, EndResult and Skip calls as the other
 * result panels, for event results. It does nothing beyond showing or hiding its own object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Result
{
	/// <summary>
	/// イベントリザルトパネル
	/// </summary>
	public class ResultPanelEvent : MonoBehaviour
	{
        /// <summary>
        /// 初期化
        /// </summary>
        public IEnumerator Initialize()
        {
            gameObject.SetActive(false);
            yield break;
        }

        /// <summary>
        /// リザルト開始
        /// </summary>
        public void StartResult()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// リザルト終了
        /// </summary>
        public IEnumerator EndResult()
        {
            gameObject.SetActive(false);
            yield break;
        }

        /// <summary>
        /// スキップ
        /// </summary>
        public bool Skip()
        {
            // Returns false in every state. The joker growth panel returns this value only once it
            // has reached its waiting state.
            return false;
        }
	}
}
