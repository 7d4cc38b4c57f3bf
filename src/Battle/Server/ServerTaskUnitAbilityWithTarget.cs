/*
 * Runs one targeted ability's selection step: it asks the choosing player to pick units and/or
 * cards, then takes the pick and hands it to the ability manager. Entry sends the selection
 * prompts to the client and starts a rival connection check. Exec then gets the pick in one of
 * three ways: from a recorded replay command, from the CPU (in single play, when the opponent is
 * choosing), or from a target list that OtherInfo has queued. Once a pick is taken, the ability
 * manager gets the target list, and the candidate lists are copied into the caller's destination
 * lists.
 */
using System.Collections.Generic;
using Battle.Server.Ability;

namespace Battle.Server
{
    /// <summary>
    /// m_UnitList and m_CardList are private copies of the candidates. m_destUnitList and
    /// m_destCardList are the caller's own lists, and they are filled only when Exec takes a
    /// selection.
    /// </summary>
    public class ServerTaskUnitAbilityWithTarget : ServerTaskBase
    {
        private bool m_IsSecond;
        private List<ServerUnitInfo> m_UnitList = new List<ServerUnitInfo>();
        private List<ServerCardInfo> m_CardList = new List<ServerCardInfo>();
        private AbilityInfo m_Ability;
        private BattleServerAbilityManager.AblInfo m_AbilityInfo;

        private List<ServerUnitInfo> m_destUnitList;
        private List<ServerCardInfo> m_destCardList;

        public ServerTaskUnitAbilityWithTarget(
            Turn player, AbilityInfo ability,
            bool isSecond,
            List<ServerUnitInfo> unitList,
            List<ServerCardInfo> cardList,
            BattleServerAbilityManager.AblInfo abilityInfo,
            List<ServerUnitInfo> destUnitList,
            List<ServerCardInfo> destCardList
        )
        {
            // Turn.First maps to the first player's Index. Any other Turn value maps to the second
            // player's Index.
            m_PlayerId = (player == Turn.First) ? BattleServer.Instance.BattleInfo.FirstPlayerInfo.Index : BattleServer.Instance.BattleInfo.SecondPlayerInfo.Index;
            m_Ability = ability;
            m_IsSecond = isSecond;
            // AddRange copies the candidates, so later changes to the caller's unitList and
            // cardList do not reach this task.
            m_UnitList.AddRange(unitList);
            m_CardList.AddRange(cardList);
            m_AbilityInfo = abilityInfo;

            // The destination lists are kept by reference, not copied, so Exec's AddRange calls
            // show up in the caller's lists.
            m_destUnitList = destUnitList;
            m_destCardList = destCardList;
        }

        protected override bool Entry()
        {
            bool isSelectUnit = m_AbilityInfo.m_isUnitSelectTarget;
            bool isSelectCard = m_AbilityInfo.m_isCardSelectTarget;
            // The card target type is worked out before the branches, but only the card selection
            // action uses it.
            Ability_TargetType cardTargetList =
                BattleServerAbilityManager.CardTargetListType(m_Ability, m_IsSecond, false);

            // Unit and card selection are checked separately, so one ability can send both
            // prompts.
            if (isSelectUnit == true)
            {
                // 対象選択直前のイベントチェック
                BattleServer.Instance.BattleManager.OnTargetSelectBefore(BattleServer.Instance.BattleInfo.Counter.TargetSelectBefore++);
                
                // 単体選択はサーバーからクライアントへ
                BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoSelectTarget(m_PlayerId, m_AbilityInfo.m_SelectNum, m_AbilityInfo.m_SelectMax, m_UnitList));
            }

            if (isSelectCard == true)
            {
                // The card prompt also carries the index of m_tarPlayer1, whose cards are being
                // chosen, plus the target type and the select count and maximum.
                BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoSelectCard(m_PlayerId, m_AbilityInfo.m_tarPlayer1.Index, cardTargetList, m_AbilityInfo.m_SelectNum, m_AbilityInfo.m_SelectMax, m_CardList));
            }
            // This runs whether or not a prompt was sent, and passes a 10-second value for the
            // target selection wait.
            BattleServer.Instance.Listener.RivalConnectionCheck(m_PlayerId, ConnectionCheck.RivalConnection.EType.SelectTarget,10f);
            return true;
        }

        protected override bool Exec()
        {
            List<int> selectTragetList;
            // Only a CPU-controlled opponent in single play takes this branch. Every other case
            // must wait for OtherInfo to hold a queued target list.
            if (SingletonMonoBehaviour<BattleUserDataController>.Instance.IsSinglePlayMode && m_PlayerId == BattleServer.Instance.BattleInfo.OpponentPlayer.Index)
            {
                selectTragetList = new List<int>();
                // In replay, the recorded command's timing depends on the candidates: Target when
                // there are candidate units, Choose otherwise.
                if (General.GameDataManager.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY)
                {
                    OperationControllerReplay operationControllerReplay = (OperationControllerReplay) OperationControllerBase.Instance;
                    if (m_UnitList.Count > 0)
                    {
                        BattleLogData.LogDataCommands.LogDataCommand commnad = operationControllerReplay.GetCommnad(
                            Battle.Replay.CommandData.Timing.Target, m_PlayerId);
                        if (commnad != null)
                        {
                            selectTragetList.AddRange(commnad.Parameters);
                        }
                        else
                        {
                            // If the recording has no matching command, the replay is ended
                            // through DisConnectionCommand, and no targets are set.
                            operationControllerReplay.DisConnectionCommand();
                            return false;
                        }
                    }
                    else
                    {
                        BattleLogData.LogDataCommands.LogDataCommand commnad = operationControllerReplay.GetCommnad(
                            Battle.Replay.CommandData.Timing.Choose, m_PlayerId);
                        if (commnad != null)
                        {
                            selectTragetList.AddRange(commnad.Parameters);
                        }
                        else
                        {
                            operationControllerReplay.DisConnectionCommand();
                            return false;
                        }
                    }
                }
                else
                {
                    // Without candidate units, the CPU makes no pick, and selectTragetList stays
                    // empty when it reaches SetTargetList.
                    if (m_UnitList.Count > 0)
                    {
                        BattleServer.Instance.CPUManager.InitTargetSelect();
                        selectTragetList = BattleServer.Instance.CPUManager.TargetSelect(m_UnitList,
                            m_AbilityInfo.m_SelectMax);
                    }
                }
                // The post-increment passes the counter's current value and then advances it. For
                // example, a counter of 3 fires the event with 3 and leaves 4.
                BattleServer.Instance.BattleManager.OnTargetSelectAfter(BattleServer.Instance.BattleInfo.Counter.TargetSelectAfter++);

                BattleServer.Instance.AbilityManager.SetTargetList(m_PlayerId, m_Ability, m_IsSecond, m_UnitList, m_CardList, m_AbilityInfo.m_SelectMax, selectTragetList);
                // The destination lists get the candidate lists as they stand after SetTargetList
                // has received them.
                m_destUnitList.AddRange(m_UnitList);
                m_destCardList.AddRange(m_CardList);
                return true;
            }
            // A human player's pick arrives through OtherInfo. Each pass dequeues one list, so
            // every selection uses up exactly one queued entry.
            if (BattleServer.Instance.BattleInfo.OtherInfo.IsTargetList)
            {
                selectTragetList = BattleServer.Instance.BattleInfo.OtherInfo.DequeueTargetList;
                BattleServer.Instance.BattleManager.OnTargetSelectAfter(BattleServer.Instance.BattleInfo.Counter.TargetSelectAfter++);
                BattleServer.Instance.AbilityManager.SetTargetList(m_PlayerId, m_Ability, m_IsSecond, m_UnitList, m_CardList, m_AbilityInfo.m_SelectMax, selectTragetList);
                m_destUnitList.AddRange(m_UnitList);
                m_destCardList.AddRange(m_CardList);
                // Only this path acknowledges a received response. The CPU and replay paths make
                // no ReceiveResponse call.
                BattleServer.Instance.Listener.ReceiveResponse(m_PlayerId);
                return true;
            }
            // With nothing queued, Exec returns false and leaves the destination lists untouched.
            return false;
        }

        protected override bool Leave()
        {
            return true;
        }

        private void ReplayCheck(int playerId, bool isUnit, Ability_TargetType listType)
        {
        }
    }
}
