/*
 * Settles a forced block when a unit attacks. Entry collects the defender's units that are able to
 * block, active, alive and carry ForceBlock, and that the attacking unit can target; if there are
 * none, the task skips to Leave. Outside single play, a local defender is prompted with a
 * select-block action and a remote defender gets a 10-second connection check. Exec stores the
 * chosen unit in the static ServerTaskBlockSelectWait.SelectUnit, which the block-wait task reads.
 * Exec returns false while waiting for a choice and true once it has one.
 */
using System;
using System.Collections.Generic;

namespace Battle.Server
{
    /// <summary>
    /// ターゲット選択.
    /// </summary>
    public class ServerTaskUnitSelectTarget : ServerTaskBase
    {
        /// <summary>
        /// アタックを行ったユニットハンドル.
        /// </summary>
        CardHandle m_AtkHandle;
        /// <summary>
        /// The candidate blockers; GetFoeceBlockTargetList clears and refills this list, and Exec
        /// chooses from it.
        /// </summary>
        List<ServerUnitInfo> m_UnitList = new List<ServerUnitInfo>();

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="playerId">プレイヤーID</param>
        /// <param name="atkHandle">アタックを行ったユニットハンドル</param>
        public ServerTaskUnitSelectTarget(int playerId, CardHandle atkHandle)
        {
            m_PlayerId = playerId;
            m_AtkHandle = atkHandle;
        }

        /// <summary>
        /// 準備処理.
        /// </summary>
        protected override bool Entry()
        {
            // If forced blockers exist, the task proceeds to Exec. Otherwise it goes straight to
            // Leave and SelectUnit is not set.
            if (GetFoeceBlockTargetList())
                return true;
            TaskStateChange(TaskState.Leave);
            return true;
        }

        /// <summary>
        /// アクション実行.
        /// </summary>
        protected override bool Exec()
        {
            // In single play the AI defender picks one forced blocker at random; a defender who is
            // the turn player, or the local player, picks nothing here.
            if(SingletonMonoBehaviour<BattleUserDataController>.Instance.IsSinglePlayMode)
            {
                // The defender is the opponent of the attacking player m_PlayerId.
                int defenderId = BattleServer.Instance.BattleInfo.GetOpponentPlayerId(m_PlayerId);
                if(defenderId == BattleServer.Instance.BattleInfo.OpponentPlayer.Index &&
                   defenderId != BattleServer.Instance.BattleInfo.GetTurnPlayer().Index)
                {
                    if( General.GameDataManager.Instance.BattleData.BattlePlayerMode
                       == General.BattleData.eBattlePlayerMode.REPLAY )
                    {
                        // リプレイの場合相手の方が後攻でブロックするときターゲットをリプレイより取得
                        OperationControllerReplay replay = (OperationControllerReplay)SingletonMonoBehaviour<OperationControllerBase>.Instance;
                        // In the replay, a Target command is read when forced blockers exist and a
                        // Choose command otherwise. If the command is missing, the replay is
                        // disconnected and Exec returns false.
                        if( m_UnitList.Count > 0 )
                        {
                            var command = replay.GetCommnad(Battle.Replay.CommandData.Timing.Target, m_PlayerId);
                            if( command != null )
                            {
                                // The recorded parameters are queued into OtherInfo's target list.
                                BattleServer.Instance.BattleInfo.OtherInfo.AddTargetList(command.Parameters.ToArray());
                            }
                            else
                            {
                                replay.DisConnectionCommand();
                                return false;
                            }
                        }
                        else
                        {
                            var command = replay.GetCommnad(Battle.Replay.CommandData.Timing.Choose, m_PlayerId);
                            if( command != null )
                            {
                                BattleServer.Instance.BattleInfo.OtherInfo.AddTargetList(command.Parameters.ToArray());
                            }
                            else
                            {
                                replay.DisConnectionCommand();
                                return false;
                            }
                        }
                    }
                    // The post-increment passes the current TargetSelectAfter count and then
                    // raises it by one.
                    BattleServer.Instance.BattleManager.OnTargetSelectAfter(
                        BattleServer.Instance.BattleInfo.Counter.TargetSelectAfter++);
                    // The AI defender's blocker is chosen by an index from BattleRandom.Next over
                    // the candidate count.
                    ServerTaskBlockSelectWait.SelectUnit = m_UnitList[SingletonMonoBehaviour<BattleRandom>.Instance.Next(m_UnitList.Count)];
                }
                return true;
            }
            // Outside single play, Exec returns false until a target list has arrived, so the task
            // waits across calls.
            if( BattleServer.Instance.BattleInfo.OtherInfo.IsTargetList )
            {
                BattleServer.Instance.BattleManager.OnTargetSelectAfter(
                    BattleServer.Instance.BattleInfo.Counter.TargetSelectAfter++);
                BattleServer.Instance.Listener.ReceiveResponse(BattleServer.Instance.BattleInfo.GetOpponentPlayerId(m_PlayerId));

                // Each read of DequeueTargetList takes one queued list; only its first element is
                // used.
                List<int> Unitlist = BattleServer.Instance.BattleInfo.OtherInfo.DequeueTargetList;
                // The first element is a unit Index, not a list position. A value of -1 selects a
                // random candidate instead.
                int index = Unitlist[0];
                if (index == -1) { // 今だけ防止
                    index = SingletonMonoBehaviour<BattleRandom>.Instance.Next(m_UnitList.Count);
                    ServerTaskBlockSelectWait.SelectUnit = m_UnitList[index];
                }
                else
                {
                    // The unit whose Index matches is chosen. If none matches, SelectUnit keeps
                    // whatever value it already had.
                    foreach( ServerUnitInfo unit in m_UnitList )
                    {
                        if( index == unit.Index )
                        {
                            ServerTaskBlockSelectWait.SelectUnit = unit;
                            break;
                        }
                    }
                }
                return true;
            }
            return (false);
        }

        /// <summary>
        /// 終了処理.
        /// </summary>
        protected override bool Leave()
        {
            return (true);
        }

        /// <summary>
        /// Returns true when at least one forced blocker exists. As a side effect it fills
        /// m_UnitList and, outside single play, sends the prompt or the connection check.
        /// </summary>
        protected bool GetFoeceBlockTargetList()
        {
            m_UnitList.Clear();
            List<int> m_WaitReplyIndexList = new List<int>();
            int opponentPlayerId = BattleServer.Instance.BattleInfo.GetOpponentPlayerId(m_PlayerId);
            ServerPlayerInfo player = BattleServer.Instance.BattleInfo.PlayerInfo(opponentPlayerId);
            if (player.FieldInfo.IsUnitCanBlock())
            {
                // The attacking unit is looked up by handle on the current turn player's field.
                ServerPlayerInfo atkPlayer = BattleServer.Instance.BattleInfo.PlayerInfo(BattleServer.Instance.BattleInfo.GetTurnPlayer().Index);
                ServerUnitInfo atkUnit = atkPlayer.FieldInfo.GetUnit(m_AtkHandle);

                foreach (ServerUnitInfo unit in player.FieldInfo.UnitList)
                {
                    // A unit needs all four conditions (able to block, active, alive and not null)
                    // before ForceBlock and the attacker's targeting are checked.
                    if (unit != null && unit.IsBlock && unit.Activate && !unit.IsDead)
                    {
                        if( unit.FindSpEffect(ServerUnitLabelDefine.SpEffectLabel.ForceBlock) != null
                            && atkUnit.IsTargetBlock(unit))
                        {
                            m_UnitList.Add(unit);
                            m_WaitReplyIndexList.Add(unit.Index);
                        }
                    }
                }
                if (m_UnitList.Count > 0)
                {
                    if(!SingletonMonoBehaviour<BattleUserDataController>.Instance.IsSinglePlayMode)
                    {
                        if (opponentPlayerId == BattleServer.Instance.BattleInfo.MyPlayer.Index)
                        {
                            BattleServer.Instance.BattleManager.OnTargetSelectBefore(
                                BattleServer.Instance.BattleInfo.Counter.TargetSelectBefore++);
                            // The select-block action lists the candidate unit indices for the
                            // local defender; the attacker is given by its unit index.
                            BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoSelectBlock(opponentPlayerId, atkUnit.Index, m_WaitReplyIndexList, true));
                        }
                        else
                        {
                            // A remote defender is not prompted from here; a connection check with
                            // a 10-second limit is started for that player instead.
                            BattleServer.Instance.Listener.RivalConnectionCheck(opponentPlayerId, ConnectionCheck.RivalConnection.EType.SelectBlock, 10f);
                        }
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
