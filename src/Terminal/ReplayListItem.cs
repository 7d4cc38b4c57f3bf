/*
 * Fills one row of the replay list from a ReplayInfo. It shows the match date in local time and
 * either a round count or a round-limit label, then passes each of the two players' data to its
 * ReplayPlayerInfo child. Clicking the row's button sends the stored ReplayInfo to the terminal's
 * ReplayController to open the detail view, so SetParam must run before any click.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Alralin.Modules.Game.Results;
using General;
using UnityEngine.EventSystems;
using Alralin.Modules.MatchMaking.Data;
using DG.Tweening;
using UniRx;

namespace Terminal
{
    /// <summary>
    /// Row component whose serialized references are assigned in the inspector; the m_PlayerInfo
    /// list needs at least two entries, for player 0 and player 1.
    /// </summary>
    public class ReplayListItem : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("対戦日")]
        private Text m_Date;
        [SerializeField]
        [Tooltip("ラウンド数")]
        private SimpleNumberViewer m_RoundNumber;
        [SerializeField]
        [Tooltip("「ROUND」")]
        private Image m_Round;
        [SerializeField]
        [Tooltip("「ROUND LIMIT」")]
        private Image m_RoundLimit;
        [SerializeField]
        [Tooltip("ボタン")]
        private Button m_Button;
        [SerializeField]
        [Tooltip("プレイヤー情報")]
        List<ReplayPlayerInfo> m_PlayerInfo = new List<ReplayPlayerInfo>();

        /// <summary>
        /// Stored by SetParam and read by OnClickItem, so a click passes along the replay this row
        /// last displayed.
        /// </summary>
        ReplayInfo m_ReplayInfo;

        void Start()
        {
        }

        public void SetParam(ReplayInfo i_Replay)
        {
            m_ReplayInfo = i_Replay;
            // 対戦日表示
            var date = i_Replay.Replay.Date;
            // The stored date is converted with ToLocalTime before formatting with the shared
            // terminal date pattern.
            m_Date.text = string.Format(TerminalDefine.REPLAY_DATE_FORMAT, date.ToLocalTime());
            // ラウンド数設定
            int round = i_Replay.Round;
            // Counts of 10 or less show the ROUND label and the number, e.g. 7 shows ROUND 7; 11
            // or more hide both and show the ROUND LIMIT image instead.
            if (round <= 10)
            {
                m_Round.gameObject.SetActive(true);
                m_RoundNumber.gameObject.SetActive(true);
                m_RoundNumber.OnValueChange(round);
                m_RoundLimit.gameObject.SetActive(false);
            }
            else
            {
                m_RoundLimit.gameObject.SetActive(true);
                m_Round.gameObject.SetActive(false);
                m_RoundNumber.gameObject.SetActive(false);
            }

            // FirstIndex tells which player moved first; when it is 0, player 0 gets First and
            // player 1 gets Second, otherwise the two turns are swapped.
            Battle.Turn firstTurn = (Battle.Turn)(i_Replay.FirstIndex == 0 ? Battle.Turn.First : Battle.Turn.Second);
            Battle.Turn secondTurn = (Battle.Turn)(i_Replay.FirstIndex == 0 ? Battle.Turn.Second : Battle.Turn.First);

            // プレイヤー情報設定
            m_PlayerInfo[0].SetParam_List(i_Replay.Players[0], i_Replay.Results[0], firstTurn, 0);
            // Positions 0 and 1 are passed so each child picks its own result sprite set; Players
            // and Results each need at least two entries.
            m_PlayerInfo[1].SetParam_List(i_Replay.Players[1], i_Replay.Results[1], secondTurn, 1);
            // ボタン登録
            m_Button.onClick.AddListener(() =>
            {
                OnClickItem();
            });
        }
        /// <summary>
        /// Runs the same display and click-registration steps as the single-argument overload, so
        /// the row looks and behaves the same.
        /// </summary>
        public void SetParam(ReplayInfo i_Replay, UnityEngine.Events.UnityAction i_Action)
        {
            m_ReplayInfo = i_Replay;
            // 対戦日表示
            var date = i_Replay.Replay.Date;
            m_Date.text = string.Format(TerminalDefine.REPLAY_DATE_FORMAT, date.ToLocalTime());
            // ラウンド数設定
            int round = i_Replay.Round;
            if (round <= 10)
            {
                m_Round.gameObject.SetActive(true);
                m_RoundNumber.gameObject.SetActive(true);
                m_RoundNumber.OnValueChange(round);
                m_RoundLimit.gameObject.SetActive(false);
            }
            else
            {
                m_RoundLimit.gameObject.SetActive(true);
                m_Round.gameObject.SetActive(false);
                m_RoundNumber.gameObject.SetActive(false);
            }

            Battle.Turn firstTurn = (Battle.Turn)(i_Replay.FirstIndex == 0 ? Battle.Turn.First : Battle.Turn.Second);
            Battle.Turn secondTurn = (Battle.Turn)(i_Replay.FirstIndex == 0 ? Battle.Turn.Second : Battle.Turn.First);

            // プレイヤー情報設定
            m_PlayerInfo[0].SetParam_List(i_Replay.Players[0], i_Replay.Results[0], firstTurn, 0);
            m_PlayerInfo[1].SetParam_List(i_Replay.Players[1], i_Replay.Results[1], secondTurn, 1);
            // ボタン登録
            m_Button.onClick.AddListener(() =>
            {
                OnClickItem();
            });
        }

        /// <summary>
        /// Looks up the ReplayController through the TerminalController singleton at click time and
        /// asks it to show the detail view for this row's replay.
        /// </summary>
        public void OnClickItem()
        {
            UnityEngine.Debug.Log("OnClickItem");
            ReplayController replayController = TerminalController.Instance.ReplayController;
            replayController.GotoDetail(m_ReplayInfo);
        }
    }
}
