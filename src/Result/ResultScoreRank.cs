/*
 * Marks a rank on screen by switching on the matching pair of images and tinting every listed
 * image with the rank's color. The same lists serve both the category ranks and the overall rank,
 * and overloads of GetRankColor map each enum to a color. Initialize must run before a new rank is
 * set, because setting a rank only switches images on.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Result
{
	/// <summary>
	/// スコア評価
	/// </summary>
	public class ResultScoreRank : MonoBehaviour
	{
		[SerializeField, Tooltip("色を変えるイメージ")]
		private List<Image> m_ColorList;
		[SerializeField, Tooltip("評価画像")]
		private List<GameObject> m_ImageList;
		[SerializeField, Tooltip("評価画像")]
		private List<GameObject> m_ImageAddList;

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize()
		{
			// 非表示に
			foreach (var image in m_ImageList)
			{
				// SetRank and SetTotalRank never hide images, so without this call the previous
				// rank would stay visible.
				image.SetActive(false);
			}

			foreach (var image in m_ImageAddList)
			{
				image.SetActive(false);
			}
		}

		/// <summary>
		/// ランク設定
		/// </summary>
		public void SetRank(ResultDefine.eScoreRank i_Rank)
		{
			// 評価に合わせて選択状態に
			if (i_Rank != ResultDefine.eScoreRank.NONE)
			{
				// Both image lists are indexed by the enum's integer value minus one, so both must
				// follow the enum order; NONE switches nothing on but still sets the color.
				int index = (int)i_Rank - 1;
				m_ImageList[index].SetActive(true);
				m_ImageAddList[index].SetActive(true);
			}

			// 色設定
			Color color = GetRankColor(i_Rank);

			foreach (Image image in m_ColorList)
			{
				image.color = color;
			}
		}

		/// <summary>
		/// 総合評価設定
		/// </summary>
		public void SetTotalRank(ResultDefine.eTotalRank i_Rank)
		{
			// 評価に合わせて選択状態に
			if (i_Rank != ResultDefine.eTotalRank.NONE)
			{
				int index = (int)i_Rank - 1;
				m_ImageList[index].SetActive(true);
				m_ImageAddList[index].SetActive(true);
			}

			// 色設定
			Color color = GetRankColor(i_Rank);

			foreach (Image image in m_ColorList)
			{
				image.color = color;
			}
		}

		/// <summary>
		/// 色を取得
		/// </summary>
		/// <returns></returns>
		private Color GetRankColor(ResultDefine.eScoreRank i_Rank)
		{
			Color color = Color.white;

			// A value with no case here, such as NONE, leaves the color white.
			switch (i_Rank)
			{
				case ResultDefine.eScoreRank.S: color = ResultDefine.RANK_COLOR_S; break;
				case ResultDefine.eScoreRank.A: color = ResultDefine.RANK_COLOR_A; break;
				case ResultDefine.eScoreRank.B: color = ResultDefine.RANK_COLOR_B; break;
				case ResultDefine.eScoreRank.C: color = ResultDefine.RANK_COLOR_C; break;
				case ResultDefine.eScoreRank.D: color = ResultDefine.RANK_COLOR_D; break;
			}

			return color;
		}

		/// <summary>
		/// 色を取得
		/// </summary>
		/// <returns></returns>
		private Color GetRankColor(ResultDefine.eTotalRank i_Rank)
		{
			Color color = Color.white;

			switch (i_Rank)
			{
				case ResultDefine.eTotalRank.S: color = ResultDefine.RANK_COLOR_S; break;
				// The plus and minus grades share their letter's color.
				case ResultDefine.eTotalRank.A_MINUS:
				case ResultDefine.eTotalRank.A_PLUS: color = ResultDefine.RANK_COLOR_A; break;
				case ResultDefine.eTotalRank.B_MINUS:
				case ResultDefine.eTotalRank.B_PLUS: color = ResultDefine.RANK_COLOR_B; break;
				case ResultDefine.eTotalRank.C_MINUS:
				case ResultDefine.eTotalRank.C_PLUS: color = ResultDefine.RANK_COLOR_C; break;
				case ResultDefine.eTotalRank.D: color = ResultDefine.RANK_COLOR_D; break;
			}

			return color;
		}
	}
}
