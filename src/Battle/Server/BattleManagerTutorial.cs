/*
 * Runs a scripted tutorial battle. OnInitialize reads the selected tutorial number and loads its
 * TutorialData. It groups the data's events by timing, adds a TutorialController under the top
 * layer, and writes the starting rules, feature flags and player stats into the BattleServer's
 * battle info. During the battle, each timing hook passes its timing and an optional count to
 * AddEvents. AddEvents filters that timing's events by whose turn it is, the round and the count,
 * and queues each match as a tutorial action on the server's action manager. For the joker gauge
 * and joker cost events it also changes player state directly.
 */
using static Battle.BattleResource;
using Battle.Network;
using Alralin.Modules.Game.Network;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;
using General;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Battle.Server
{
    public class BattleManagerTutorial : MonoBehaviour, IBattleManager
    {
        /// <summary>
        /// Set only in OnInitialize. GameSetting also reads it to decide whether the turn end
        /// button, hand and unit flags are set to false.
        /// </summary>
        private int m_TutorialNo;

        private TutorialData m_Data;

        // CPU情報.
        private CPUInfo m_CPUInfo;

        // リスト管理.
        private Dictionary<EventDefine.Timing, List<TutorialDefine.BaseEventInfo>> m_List = new Dictionary<EventDefine.Timing, List<TutorialDefine.BaseEventInfo>>();

        #region プロパティ.
        public int TutorialNo { get { return m_TutorialNo; } }
        public TutorialData Data { get { return m_Data; } }
        #endregion

        #region メソッド.
        /// <summary>
        /// CPU情報セット.
        /// </summary>
        public void SetCPU(CPUInfo value) { m_CPUInfo = value; }
        public CPUInfo CPU { get { return m_CPUInfo; } }

        public void OnInitialize()
        {
            // The tutorial number must already be chosen in GameDataManager, because every later
            // step works from the data loaded for it.
            m_TutorialNo = SingletonMonoBehaviour<GameDataManager>.Instance.SelectTutorialBattleNo;
            m_Data = TutorialDataLoader.GetData(m_TutorialNo);

            //リストの作成.
            CreateList(m_Data);

            // コントローラの生成.
            var controller = UnityEx.CreateAddChild(BattleObjects.Get(EObject.LayerTop),
                ResourceManager<ERes, GameObject>.Get(ERes.TutorialCtrl),
                false).GetComponent<TutorialController>();
            // Sibling index 0 makes the new controller the first child of LayerTop; the controller
            // reference is used only for this move.
            controller.transform.SetSiblingIndex(0); // ヒエラルキーの先頭へ移動する.

            // 初期データセット.
            GameSetting(m_Data);
        }
        /// <summary>
        /// Hooks without a count call AddEvents with count 0, so only events whose Count is 0 can
        /// fire at these timings.
        /// </summary>
        public void OnBattleStart() { AddEvents(EventDefine.Timing.BattleStart); }
        public void OnResult(bool isWin)
        {
            // A win is passed as count 1 and a loss as 0, so a Result event's Count selects the
            // outcome it reacts to.
            AddEvents(EventDefine.Timing.Result, isWin ? 1 : 0);
        }
        public void OnMulliganStart() { AddEvents(EventDefine.Timing.MulliganStart); }
        public void OnMulliganEnd() { AddEvents(EventDefine.Timing.MulliganEnd); }
        public void OnTurnStart() { AddEvents(EventDefine.Timing.TurnStart); }
        public void OnTurnEnd() { AddEvents(EventDefine.Timing.TurnEnd); }
        public void OnTurnChange() { AddEvents(EventDefine.Timing.TurnChange); }
        /// <summary>
        /// For counted hooks the count must equal an event's Count exactly; for example,
        /// OnUnitSummmonAfter(2) fires only UnitSummmonAfter events whose Count is 2.
        /// </summary>
        public void OnUnitSummmonAfter(int count) { AddEvents(EventDefine.Timing.UnitSummmonAfter, count); }
        public void OnUnitSummmonAfterAll(int count) { AddEvents(EventDefine.Timing.UnitSummmonAfterAll, count); }
        public void OnUnitEvolveAfter(int count) { AddEvents(EventDefine.Timing.UnitEvolveAfter, count); }
        public void OnUnitEvolveAfterAll(int count) { AddEvents(EventDefine.Timing.UnitEvolveAfterAll, count); }
        public void OnUnitBattleEndAfter(int count) { AddEvents(EventDefine.Timing.UnitBattleEndAfter, count); }
        public void OnUnitBlockBefore(int count) { AddEvents(EventDefine.Timing.UnitBlockBefore, count); }
        public void OnUnitBlockAfter(int count) { AddEvents(EventDefine.Timing.UnitBlockAfter, count); }
        public void OnUnitClockupAfter(int count) { AddEvents(EventDefine.Timing.UnitClockupAfter, count); }
        public void OnUnitOverClockAfter(int count) { AddEvents(EventDefine.Timing.UnitOverClockAfter, count); }
        public void OnHandOverrideAfter(int count) { AddEvents(EventDefine.Timing.HandOverrideAfter, count); }
        public void OnTriggerSetAfter(int count) { AddEvents(EventDefine.Timing.TriggerSetAfter, count); }
        public void OnDrawJoker(int count) { AddEvents(EventDefine.Timing.DrawJoker, count); }
        public void OnUseJokerAfter(int count) { AddEvents(EventDefine.Timing.UseJokerAfter, count); }
        public void OnTargetSelectBefore(int count) { AddEvents(EventDefine.Timing.TargetSelectBefore, count); }
        public void OnTargetSelectAfter(int count) { AddEvents(EventDefine.Timing.TargetSelectAfter, count); }
        public void OnInterceptSelect(int count) { AddEvents(EventDefine.Timing.InterceptSelect, count); }
        #endregion

        #region ゲーム内情報設定
        /// <summary>
        /// ゲームの初期化.
        /// </summary>
        private void GameSetting(TutorialData data)
        {
            // ゲーム開始データの取得.
            var battleInfo = BattleServer.Instance.BattleInfo;
            var settings = battleInfo.Settings;

            var initializeData = data.InitializeSetting;

            // ゲーム全体への初期化パラメータの設定

            settings.SetIsMulligan(initializeData.UseMulligan);
            settings.SetTurnDrawNum(initializeData.DrawNum);

            // 共通で停止させる機能の停止
            BattleObjects.Get<MulliganViewController>(EObject.MulliganWindow).SetTutorialMode(MulliganViewController.TutorialState.Tutorial); //!< マリガン
            ActisWindowController.Instance.SetIsNotPlay(true); //!< 暴牛パネル.
            // Each feature flag copies a boolean from the tutorial's initialize data.
            // CemeteryButton reads UseHandDiscard, the same flag as Discard, so the two always get
            // the same value here.
            FunctionLockController.Instance.Timer = initializeData.UseTimeLimit;
            FunctionLockController.Instance.Discard = initializeData.UseHandDiscard;
            FunctionLockController.Instance.CemeteryButton = initializeData.UseHandDiscard;
            FunctionLockController.Instance.CardDetail = initializeData.UseCardDetail;
            FunctionLockController.Instance.UnitEvacuation = initializeData.UseUnitaEvacuation;
            FunctionLockController.Instance.Override = initializeData.UseOverride;
            FunctionLockController.Instance.TriggerZone = initializeData.UseTriggerZone;

            // 特定のチュートリアルで停止させる機能.
            if(m_TutorialNo != 4)
            {
                // Every tutorial number except 4 sets these three flags to false; tutorial 4
                // leaves them as they were.
                FunctionLockController.Instance.TurnEndButton = false;
                FunctionLockController.Instance.Hand = false;
                FunctionLockController.Instance.Unit = false;
            }

            // 自分のターンかどうか.
            if (initializeData.MyTurn == Turn.First)
            {
                // 自分 最初
                PlayerSetting(battleInfo.FirstPlayerInfo, data.MyPlayer, 0, Turn.First);

                // 相手 後攻
                PlayerSetting(battleInfo.SecondPlayerInfo, data.OpPlayer, 1, Turn.Second);

                // The local player always gets index 0 and the opponent index 1, while MyTurn only
                // picks the first or second slot. The first-hand counts follow the slot: when
                // MyTurn is First, the local player's FirstHundNum goes to the first-player
                // setting; otherwise the opponent's does.
                settings.SetFirstHandNumFirst(data.MyPlayer.FirstHundNum);
                settings.SetFirstHandNumSecond(data.OpPlayer.FirstHundNum);
            }
            else
            {
                // 自分 後攻
                PlayerSetting(battleInfo.SecondPlayerInfo, data.MyPlayer, 0, Turn.Second);

                //相手 先行
                PlayerSetting(battleInfo.FirstPlayerInfo, data.OpPlayer, 1, Turn.First);

                settings.SetFirstHandNumFirst(data.OpPlayer.FirstHundNum);
                settings.SetFirstHandNumSecond(data.MyPlayer.FirstHundNum);
            }
        }

        /// <summary>
        /// プレイヤー情報の設定
        /// </summary>
        /// <param name="player"></param>
        /// <param name="index"></param>
        /// <param name="Turn"></param>
        private void PlayerSetting(ServerPlayerInfo player, InitializePlayer data, int index, Turn Turn)
        {
            // CP always starts at 0 with its maximum taken from the data. LP comes from the data,
            // but its maximum is fixed at 7 for every tutorial.
            player.SetIsOperation(true);
            player.SetIndex(index);
            player.SetTurn(Turn);
            player.SetCp(0);
            player.SetCpMax(data.FirstCp);
            player.SetLp(data.FirstLp);
            player.SetLpMax(7);
            // The starting joker power comes from the data. The gauge-up value from the data is
            // passed along with a fixed 100f second argument.
            player.JokerInfo.SetJokerPower(data.JokerGauge);
            player.JokerInfo.SetGaugeUpFix(data.JokerGaugeUpVal, 100f);
        }
        #endregion

        #region リスト作成・イベント追加
        /// <summary>
        /// リストの作成.
        /// </summary>
        private void CreateList(TutorialData data)
        {
            // Clearing first means a repeated call replaces the groups instead of adding a second
            // copy of every event.
            m_List.Clear();

            int max = data.EventList.Count;
            for (int i = 0; i < max; ++i)
            {
                var item = data.EventList[i];

                // 発動タイミングのリストなければ作成.
                if (!m_List.ContainsKey(item.Timing))
                {
                    // Events keep their EventList order inside each timing group, and AddEvents
                    // queues them in that order.
                    m_List.Add(item.Timing, new List<TutorialDefine.BaseEventInfo>());
                }

                // リストに追加.
                m_List[item.Timing].Add(item);
            }
        }

        /// <summary>
        /// イベントの追加.
        /// </summary>
        /// <param name="timing"></param>
        private void AddEvents(EventDefine.Timing timing, int count = 0)
        {
            Turn turn = BattleServer.Instance.BattleInfo.ProgressInfo.Turn;
            // Round is shifted down by one, so the battle's Round 1 matches an item.Round of 0. An
            // item.Round of -1 matches every round.
            int round = BattleServer.Instance.BattleInfo.ProgressInfo.Round - 1;

            // The current turn is compared with the local user's own turn from BattleContext, not
            // with a player index.
            bool IsMyTurn = turn == SingletonMonoBehaviour<BattleContext>.Instance.UserDataSelf.Param.turn;

            if (m_List.ContainsKey(timing))
            {
                // An item matches only when its ViewTurn is Self on the local player's turn, or
                // Opponent on the other player's turn. Every matching item queues its own action,
                // so two events with the same timing, turn, round and count both run, in list
                // order.
                foreach(var item in m_List[timing])
                {
                    // ターンの確認.
                    if ((item.ViewTurn == TutorialDefine.ViewTurn.Self && IsMyTurn) ||
                        (item.ViewTurn == TutorialDefine.ViewTurn.Opponent && !IsMyTurn))
                    {
                        // ラウンドの確認.
                        if (item.Round == round || item.Round == -1)
                        {
                            // カウントの確認.
                            if (item.Count == count)
                            {
                                // アクションの追加.
                                BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoTutorial(item), false);

                                // 特殊イベントはここで入れておきたい.
                                switch(item.Event)
                                {
                                    // Param1 0 sets the local player's joker power to 100 and 1
                                    // sets the opponent's. Any other value changes no power,
                                    // although the action has already been queued.
                                    case TutorialDefine.Event.JokerGaugeMax:
                                        {
                                            if (item.Param1 == 0)
                                            {
                                                BattleServer.Instance.BattleInfo.MyPlayer.JokerInfo.SetJokerPower(100f);
                                            }
                                            else if (item.Param1 == 1)
                                            {
                                                BattleServer.Instance.BattleInfo.OpponentPlayer.JokerInfo.SetJokerPower(100f);
                                            }
                                        }
                                        break;

                                    // Unlike JokerGaugeMax, only a Param1 of 1 picks the opponent;
                                    // 0 or any other value targets the local player.
                                    case TutorialDefine.Event.JokerCostDown:
                                        {
                                            var player = BattleServer.Instance.BattleInfo.MyPlayer;
                                            if (item.Param1 == 1)
                                            {
                                                player = BattleServer.Instance.BattleInfo.OpponentPlayer;
                                            }

                                            foreach(var card in player.HandInfo.CardList)
                                            {
                                                // Every Joker-category card in that player's hand
                                                // gets cost 0; cards of other categories keep their
                                                // cost.
                                                if (card.BaseCardInfo.Category == Alralin.Modules.StaticData.Types.CardCategory.Joker)
                                                {
                                                    card.SetCost(0);
                                                }
                                            }

                                            // Refreshes that player's hand and unit state once,
                                            // after all the costs have been changed.
                                            player.HandsAndUnitsStateUpdate();
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}
