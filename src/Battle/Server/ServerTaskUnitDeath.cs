/*
 * Removes dead units from both fields and settles their cards. Entry looks up the player given as
 * attacker and that player's opponent. Exec collects the dead units on MyPlayer's and
 * OpponentPlayer's fields. Only if either list is non-empty does it remove them, send each card to
 * its owner's cemetery (skipping cemetery-blocked units), queue one break action and ask the
 * ability manager for dead-unit ability checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Battle.Server
{
    /// <summary>
    /// 死亡ユニットの処理
    /// </summary>
    public class ServerTaskUnitDeath : ServerTaskBase
    {
        /// <summary>
        /// 自プレイヤー情報.
        /// </summary>
        private ServerPlayerInfo m_SelfInfo;
        /// <summary>
        /// 相手プレイヤー情報.
        /// </summary>
        private ServerPlayerInfo m_OpponentInfo;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="attackPlayer">攻撃プレイヤー</param>
        public ServerTaskUnitDeath(int attackPlayer)
        {
            m_PlayerId = attackPlayer;
        }

        /// <summary>
        /// 準備処理.
        /// </summary>
        protected override bool Entry()
        {
            // m_SelfInfo and m_OpponentInfo together cover both players, the same two that Exec
            // reads as MyPlayer and OpponentPlayer.
            m_SelfInfo = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
            m_OpponentInfo = BattleServer.Instance.BattleInfo.PlayerInfo(BattleServer.Instance.BattleInfo.GetOpponentPlayerId(m_PlayerId));
            return (true);
        }

        /// <summary>
        /// アクション実行.
        /// </summary>
        protected override bool Exec()
        {
            Battle.Dbg.BattleDebug.Instance.AddLog("死亡ユニットチェック:Player " + m_PlayerId);

            // Both dead lists are taken before RemoveDeadUnits runs below, so the cemetery step
            // and the break action still have the units.
            List<ServerUnitInfo> selfList = BattleServer.Instance.BattleInfo.MyPlayer.FieldInfo.GetDeadUnits();
            List<ServerUnitInfo> opponentList = BattleServer.Instance.BattleInfo.OpponentPlayer.FieldInfo.GetDeadUnits();
            // With no dead unit on either side, no unit is removed, no action is queued and no
            // ability check is added.
            if (selfList.Count > 0 || opponentList.Count > 0)
            {
                m_SelfInfo.FieldInfo.RemoveDeadUnits();
                m_OpponentInfo.FieldInfo.RemoveDeadUnits();

                foreach (ServerUnitInfo unit in selfList)
                {
                    // A unit with BlockCemetary set is still removed and still listed in the break
                    // action; only its cemetery entry is skipped.
                    if(!unit.BlockCemetary)
                        BattleServer.Instance.BattleInfo.MyPlayer.CemeteryAddCard(unit.CardInfo, false);
                }
                foreach (ServerUnitInfo unit in opponentList)
                {
                    if (!unit.BlockCemetary)
                        BattleServer.Instance.BattleInfo.OpponentPlayer.CemeteryAddCard(unit.CardInfo, false);
                }

                BattleServer.Instance.ActionManagerServer.AddAction(CreateBreakAction(selfList, opponentList));
                // The ability check is created with the attacking player's Turn and this task,
                // after the break action is queued.
                BattleServer.Instance.AbilityManager.AddCheckAbilityDeadUnitsTask(m_SelfInfo.Turn, this);
            }

            return (true);
        }

        /// <summary>
        /// 終了処理.
        /// </summary>
        protected override bool Leave()
        {
            return (true);
        }

        //死亡のActionCreate
        private ActionInfoUnitBreak CreateBreakAction(List<ServerUnitInfo> selfList, List<ServerUnitInfo> opponentList)
        {
            // The break action carries only unit indices plus both cemeteries as they stand after
            // the cards were added.
            List<int> selfIndexList = selfList.Select(unit => unit.Index).ToList();
            List<int> opponentIndexList = opponentList.Select(unit => unit.Index).ToList();

            return new ActionInfoUnitBreak(selfIndexList, opponentIndexList,
                BattleServer.Instance.BattleInfo.MyPlayer.CemeteryInfo, BattleServer.Instance.BattleInfo.OpponentPlayer.CemeteryInfo);
        }
    }
}
