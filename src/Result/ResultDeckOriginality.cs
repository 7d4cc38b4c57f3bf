/*
 * Shows a deck originality rank by activating one rank object and tinting every image in
 * m_ColorList with that rank's colour. The string overload maps a rank letter to
 * ResultDefine.eScoreRank and passes it to the enum overload.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Result
{
    public class ResultDeckOriginality : MonoBehaviour
    {
        /// <summary>
        /// カラー変更イメージリスト
        /// </summary>
        [SerializeField, Tooltip("カラー変更イメージリスト")]
        private List<Image> m_ColorList;

        /// <summary>
        /// ランクリスト
        /// </summary>
        [SerializeField, Tooltip("ランクリスト")]
        private List<GameObject> m_RankList;

        /// <summary>
        /// デッキ独自性ランク設定
        /// </summary>
        public void SetRank(string i_Rank)
        {
            ResultDefine.eScoreRank rank = ResultDefine.eScoreRank.NONE;
            // "S" to "D" map directly. "SS" and "E" log a warning and pass on as NONE, which shows
            // no rank object and white images. Any other string logs an error and returns without
            // changing the display.
            switch (i_Rank)
            {
                case "SS":
                    Debug.LogWarning("Unsupported dob rank:" + i_Rank);
                    break;
                case "S":
                    rank = ResultDefine.eScoreRank.S;
                    break;
                case "A":
                    rank = ResultDefine.eScoreRank.A;
                    break;
                case "B":
                    rank = ResultDefine.eScoreRank.B;
                    break;
                case "C":
                    rank = ResultDefine.eScoreRank.C;
                    break;
                case "D":
                    rank = ResultDefine.eScoreRank.D;
                    break;
                case "E":
                    Debug.LogWarning("Unsupported dob rank:" + i_Rank);
                    break;
                default:
                    Debug.LogError("Undefined dob rank:" + i_Rank);
                    return;
            }
            SetRank(rank);
        }

        /// <summary>
        /// デッキ独自性ランク設定
        /// </summary>
        /// <param name="i_Rank">デッキ独自性ランク</param>
        public void SetRank(ResultDefine.eScoreRank i_Rank)
        {
            if (i_Rank != ResultDefine.eScoreRank.NONE)
            {
                // Ranks count up from D = 1, so D uses index 0 and S index 4. This needs
                // m_RankList ordered D to S with at least five entries, and it only activates,
                // never deactivating entries set earlier.
                int index = (int)i_Rank - 1;
                m_RankList[index].SetActive(true);
            }
            var color = GetRankColor(i_Rank);

            foreach (var col in m_ColorList)
            {
                col.color = color;
            }
        }

        /// <summary>
        /// デッキ⾃独性ランクによるカラー取得
        /// デザイン側で用意してくれているカラーは別途必要
        /// </summary>
        /// <param name="i_Rank">デッキ⾃独性ランク</param>
        private Color GetRankColor(ResultDefine.eScoreRank i_Rank)
        {
            // NONE and any rank without a case keep white.
            var col = Color.white;

            switch (i_Rank)
            {
                case ResultDefine.eScoreRank.S:
                    col = ResultDefine.DECK_ORIGINALITY_RANK_COLOR_S;
                    break;

                case ResultDefine.eScoreRank.A:
                    col = ResultDefine.DECK_ORIGINALITY_RANK_COLOR_A;
                    break;

                case ResultDefine.eScoreRank.B:
                    col = ResultDefine.DECK_ORIGINALITY_RANK_COLOR_B;
                    break;

                case ResultDefine.eScoreRank.C:
                    col = ResultDefine.DECK_ORIGINALITY_RANK_COLOR_C;
                    break;

                case ResultDefine.eScoreRank.D:
                    col = ResultDefine.DECK_ORIGINALITY_RANK_COLOR_D;
                    break;
            }

            return col;
        }
    }
}
