/*
 * Fills a friend's record panel in a single SetView call from rank, ranking stats and friend
 * detail data. It names the highest rank, works out the AP still needed from the sorted MinAp
 * values of the static rank table, and shows either a ranking position or an out-of-ranking label.
 * It formats counts with group separators, caps the RP text and splits the friend id into three
 * groups. Last it sets the panel and scroll view heights according to the player info mode.
 */
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using General;
using System;
using System.Collections.Generic;
using Terminal;
using UnityEngine;
using UnityEngine.UI;

namespace Friend
{
    public class FriendRecordBoard : MonoBehaviour
    {
        /// <summary>
        /// プレイヤー名.
        /// </summary>
        [SerializeField, Tooltip("プレイヤー名")]
        UnityEngine.UI.Text m_PlayerName = null;
        /// <summary>
        /// 累計AP
        /// </summary>
        [SerializeField, Tooltip("累計AP")]
        UnityEngine.UI.Text m_TotalAP = null;
        /// <summary>
        /// 次ランクまでの必要AP
        /// </summary>
        [SerializeField, Tooltip("次ランクまでの必要AP")]
        UnityEngine.UI.Text m_NextAP = null;
        /// <summary>
        /// 順位.
        /// </summary>
        [SerializeField, Tooltip("順位")]
        UnityEngine.UI.Text m_Order = null;
        /// <summary>
        /// 位.
        /// </summary>
        [SerializeField, Tooltip("位")]
        UnityEngine.UI.Text m_OrderText = null;
        /// <summary>
        /// 最高順位.
        /// </summary>
        [SerializeField, Tooltip("最高順位")]
        UnityEngine.UI.Text m_HightestOrder = null;
        /// <summary>
        /// 順位(ランク外)
        /// </summary>
        [SerializeField, Tooltip("ランク外表記")]
        UnityEngine.UI.Text m_OrderOver = null;
        /// <summary>
        /// 順位(%)
        /// </summary>
        [SerializeField, Tooltip("何%の位置にいるか")]
        UnityEngine.UI.Text m_OrderRate = null;
        /// <summary>
        /// 上位の部分.
        /// </summary>
        [SerializeField, Tooltip("「上位」")]
        UnityEngine.UI.Text m_OrderRateText = null;
        /// <summary>
        /// %表記の部分.
        /// </summary>
        [SerializeField, Tooltip("「%」")]
        UnityEngine.UI.Text m_OrderRatePerText = null;
        /// <summary>
        /// 連勝数.
        /// </summary>
        [SerializeField, Tooltip("連勝数")]
        UnityEngine.UI.Text m_ConsecutiveWins = null;
        /// <summary>
        /// 累計スコア.
        /// </summary>
        [SerializeField, Tooltip("累計スコア")]
        UnityEngine.UI.Text m_TotalScore = null;
        /// <summary>
        /// 累計対戦成績数.
        /// </summary>
        [SerializeField, Tooltip("累計対戦成績(試合数)")]
        UnityEngine.UI.Text m_TotalRecordBattles = null;
        /// <summary>
        /// 累計対戦成績数.
        /// </summary>
        [SerializeField, Tooltip("累計対戦成績(勝利数)")]
        UnityEngine.UI.Text m_TotalRecordWins = null;
        /// <summary>
        /// 最新対戦成績数.
        /// </summary>
        [SerializeField, Tooltip("最新対戦成績(試合数)")]
        UnityEngine.UI.Text m_LatestRecordBattles = null;
        /// <summary>
        /// 最新対戦成績数.
        /// </summary>
        [SerializeField, Tooltip("最新対戦成績(勝利数)")]
        UnityEngine.UI.Text m_LatestRecordWins = null;
        /// <summary>
        /// 所持RP
        /// </summary>
        [SerializeField, Tooltip("所持RP")]
        UnityEngine.UI.Text m_RP = null;
        /// <summary>
        /// ランクタグ.
        /// </summary>
        [SerializeField, Tooltip("ランクタグ")]
        GameObject m_RankTag = null;
        /// <summary>
        /// テキスト.
        /// </summary>
        [SerializeField, Tooltip("メッセージ")]
        UnityEngine.UI.Text m_Message = null;
        /// <summary>
        /// スクロール領域.
        /// </summary>
        [SerializeField, Tooltip("スクロール領域")]
        RectTransform m_ScrollView = null;
        /// <summary>
        /// フレンドID.
        /// </summary>
        [SerializeField, Tooltip("フレンドID")]
        Text friendID = null;


        /// <summary>
        /// Any RP string longer than this one is replaced by it, so the shown RP never exceeds
        /// eleven characters.
        /// </summary>
        readonly string maxRP = "999,999,999";

        /// <summary>
        /// ビューをセットします.
        /// </summary>
        /// <param name="userName"> ユーザ名.</param>
        /// <param name="userRank"> ユーザーランク.</param>
        /// <param name="stats">ユーザー統計情報(ユーザーランキング).</param>
        /// <param name="friendDetail">フレンド画面情報(他人).</param>
        public void SetView(string userName, int userRank, string friendId, IUserRankingStats stats, IFriendDetail friendDetail)
        {
            // Preconditions: stats and friendDetail must be non-null, friendId needs at least nine
            // characters, and userRank must be a valid index into the rank table as used below.
            General.RankPrefabManger.SetRank(m_RankTag, userRank);

            // Highest rank 35 is shown as the fixed text "JK"; every other value is shown as its
            // AgentRankId name.
            if (friendDetail.HightestRank == 35)
            {
                m_HightestOrder.text = "JK";
            }
            else
            {
                m_HightestOrder.text = Enum.GetName(typeof(AgentRankId), (AgentRankId)Enum.ToObject(typeof(AgentRankId), friendDetail.HightestRank));
            }

            m_PlayerName.text = userName;

            // 累計AP
            m_TotalAP.text = Terminal.TerminalUtility.ValueToCommaString(friendDetail.Ap);



            //次ランクまでの必要AP

            List<int> apList = new List<int>();

            // Sorting ascending makes apList[n] the n-th lowest MinAp whatever order GetRanks
            // returns.
            var ranks = StaticDataManager.Instance.GetRanks();
            foreach (var rank in ranks)
            {
                apList.Add(rank.MinAp);
            }

            apList.Sort();


            int nowRank = userRank;
            int nextAP = 0;

            // Below rank 35 the threshold at index userRank is used with no clamp; from 35 up
            // index userRank - 1 is used and a negative result becomes 0. Example: rank 3,
            // thresholds {0,100,300,600}, Ap 450 gives 600 - 450 = 150; rank 35 with threshold
            // 50000 and Ap 62000 gives -12000, shown as 0.
            if(nowRank < 35 )
            {
                nextAP = apList[nowRank] - friendDetail.Ap;
            }
            else
            {
                nextAP = apList[nowRank - 1] - friendDetail.Ap;

                if (nextAP < 0)
                {
                    nextAP = 0;
                }
            }

            m_NextAP.text = TerminalUtility.ValueToCommaString(nextAP);



            // A position of 0 or one above TerminalDefine.RANKING_BOARDER shows the out-of-ranking
            // label and hides the number and its suffix.
            var order = stats.ApRankPos;
            if (order > TerminalDefine.RANKING_BOARDER || order == 0)
            {
                m_OrderOver.gameObject.SetActive(true);
                m_Order.gameObject.SetActive(false);
                m_OrderText.gameObject.SetActive(false);
            }
            else
            {
                m_OrderOver.gameObject.SetActive(false);
                m_Order.gameObject.SetActive(true);
                m_Order.text = TerminalUtility.ValueToCommaString(order);
                m_OrderText.gameObject.SetActive(true);
            }

            // 表示上は設定しない
            m_OrderRate.gameObject.SetActive(false);
            m_OrderRateText.gameObject.SetActive(false);
            m_OrderRatePerText.gameObject.SetActive(false);

            // "#,0" inserts group separators and prints 0 for zero; the battle counts below use
            // plain ToString without separators.
            m_ConsecutiveWins.text = friendDetail.ConsecutiveWins.ToString("#,0");
            m_TotalScore.text = friendDetail.Score.ToString("#,0");
            m_TotalRecordBattles.text = friendDetail.TotalBattleRecord.TotalCount.ToString();
            m_TotalRecordWins.text = friendDetail.TotalBattleRecord.WinCount.ToString();
            m_LatestRecordBattles.text = friendDetail.LatestBattleRecord.TotalCount.ToString();
            m_LatestRecordWins.text = friendDetail.LatestBattleRecord.WinCount.ToString();

            string rpString = friendDetail.Rp.ToString("#,0"); // コンマ区切りで表示
            // The cap compares lengths, so any RP of ten or more digits is capped; e.g. 1234567890
            // formats to "1,234,567,890" (13 characters) and becomes "999,999,999".
            rpString = rpString.Length > maxRP.Length ? maxRP : rpString;
            m_RP.text = rpString;

            m_Message.text = friendDetail.Description; // コメント

            // Example: "123456789" becomes "123 456 789"; characters after the ninth are dropped,
            // and a shorter id makes Substring throw ArgumentOutOfRangeException.
            string setText = string.Empty;
            for (int i = 0; i < 3; i++)
            {
                int j = i * 3;
                setText += friendId.Substring(j ,3);

                if (i != 2)
                {
                    setText += " ";
                }
            }

            friendID.text = setText;


            // FRIEND mode sets both the panel and the scroll view to height 670, any other mode to
            // 520; widths stay unchanged.
            bool perfectMode = SingletonMonoBehaviour<GameDataManager>.Instance.PlayerInfoMode == GameDataManager.ePlayerInfoMode.FRIEND;

            if (perfectMode)
            {
                var selfRectTransform = GetComponent<RectTransform>();
                selfRectTransform.sizeDelta = new Vector2(selfRectTransform.sizeDelta.x, 670);
                m_ScrollView.sizeDelta = new Vector2(m_ScrollView.sizeDelta.x, 670);
            }
            else
            {
                var selfRectTransform = GetComponent<RectTransform>();
                selfRectTransform.sizeDelta = new Vector2(selfRectTransform.sizeDelta.x, 520);
                m_ScrollView.sizeDelta = new Vector2(m_ScrollView.sizeDelta.x, 520);
            }
        }
    }
}
