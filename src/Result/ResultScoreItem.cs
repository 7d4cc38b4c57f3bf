/*
 * Shows one score category. SetItem picks the win or lose number viewer, marks the rank and hides
 * the frame lines. StartCountUp counts the chosen viewer from zero up to the score, then shows the
 * rank and fades the lines in. Skip makes a running or later count-up jump straight to its final
 * value.
 */
using General;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Result
{
	/// <summary>
	/// スコアアイテム
	/// </summary>
	public class ResultScoreItem : MonoBehaviour
	{
		[SerializeField, Tooltip("スコア")]
		private SimpleNumberViewer m_ScoreWin;
		[SerializeField, Tooltip("スコア")]
		private SimpleNumberViewer m_ScoreLose;
		[SerializeField, Tooltip("評価")]
		private ResultScoreRank m_Rank;
		[SerializeField, Tooltip("ライン")]
		private List<GameObject>	m_Line;
		[SerializeField, Tooltip("アニメーター")]
		private Animator m_Animator;

		// スコア
		private int	m_Score;

		// スコアビューワー
		private SimpleNumberViewer m_ScoreViewer;

		// Skipフラグ
		private bool m_IsSkip;

		//================================================

		/// <summary>
		/// 設定
		/// </summary>
		public void SetItem(bool i_IsWin, int i_Score, ResultDefine.eScoreRank i_Rank)
		{
			// 勝敗
			m_ScoreWin.OnValueChange(0);
			m_ScoreWin.gameObject.SetActive(i_IsWin);
			m_ScoreLose.OnValueChange(0);
			m_ScoreLose.gameObject.SetActive(!i_IsWin);

			// ランク
			m_Rank.Initialize();
			m_Rank.SetRank(i_Rank);

			// ラインは非表示に
			foreach (GameObject go in m_Line)
			{
				go.SetActive(false);
			}

			// スコア
			m_Score = i_Score;

			// スコアビューワー決定
			m_ScoreViewer = m_ScoreWin.gameObject.activeSelf ? m_ScoreWin : m_ScoreLose;
		}

		//================================================

		/// <summary>
		/// 枠線アニメーション開始
		/// </summary>
		public void PlayLineAnimation(float i_Time)
		{
			m_Animator.Play(ResultDefine.SCORE_RESULT_ANIMATION_RANK_IDLE, 0, i_Time);
		}

		//================================================

		/// <summary>
		/// カウントアップ開始
		/// </summary>
		public IEnumerator StartCountUp(float i_TotalTime)
		{
			// SE再生
			SingletonMonoBehaviour<SEManager<ResultSEManager.CueId>>.Instance.Play(ResultSEManager.CueId.kCount);

			float currentAnimationTime = 0f;

			// カウント開始
			while (currentAnimationTime <= i_TotalTime)
			{
				// スキップ
				if (m_IsSkip) break;

				currentAnimationTime += Time.deltaTime;

				// カウント表示
				m_ScoreViewer.OnValueChange((int)Mathf.Lerp(0, m_Score, currentAnimationTime / i_TotalTime));

				yield return null;
			}

			// SE停止
			SingletonMonoBehaviour<SEManager<ResultSEManager.CueId>>.Instance.Stop(ResultSEManager.CueId.kCount);

			// SE再生
			SingletonMonoBehaviour<SEManager<ResultSEManager.CueId>>.Instance.Play(ResultSEManager.CueId.kRankDisp);

			// 最終値表示
			m_ScoreViewer.OnValueChange(m_Score);

			// ランク開始
			m_Rank.gameObject.SetActive(true);

			// アニメーション開始
			StartCoroutine(StartDispLine(ResultDefine.SCORE_LINE_DISP_TIME));

			// 枠線表示
			foreach (GameObject go in m_Line)
			{
				go.SetActive(true);
			}
		}

		/// <summary>
		/// 枠線のアニメーション開始
		/// </summary>
		private IEnumerator StartDispLine(float i_TotalTime)
		{
			float currentAnimationTime = 0f;

			List<Image> line = new List<Image>();

			foreach (GameObject go in m_Line)
			{
				// 枠線取得
				line.Add(go.GetComponent<Image>());
			}

			// 表示開始
			while (currentAnimationTime <= i_TotalTime)
			{
				currentAnimationTime += Time.deltaTime;

				// Alpha rises linearly from 0 to 1 over i_TotalTime, so it is 0.5 halfway through;
				// Lerp's clamp holds it at 1 on the last frame.
				float alpha = Mathf.Lerp(0, 1, currentAnimationTime / i_TotalTime);

				foreach (Image image in line)
				{
					// 透明度適応
					Color color = image.color;
					color.a = alpha;
					image.color = color;
				}

				yield return null;
			}
		}

		/// <summary>
		/// スキップ
		/// </summary>
		public void Skip()
		{
			// Nothing in this class clears the flag, so every later StartCountUp on this item also
			// ends at once.
			m_IsSkip = true;
		}
	}
}
