/*
 * Opens the turn player's main phase. Exec refreshes status. If the turn player is not in auto
 * attack mode, it queues the input-wait action and, during a replay, schedules the next recorded
 * main-phase command. In auto attack mode it queues only a player update. CheckReplay looks up a
 * main-timing command for the turn player, falls back to the rival, and issues a disconnection if
 * neither has one. A timer watcher fires at the command's recorded time. It replays the command
 * through the Sender when the local player sent it, and through the Listener's server handlers
 * otherwise.
 */
using static Battle.Replay.CommandData;
using General;
using UnityEngine.Events;
using Battle.Dbg;


namespace Battle.Server
{
///-----------------------------------------------------------------
/// バトルメインフェイズ遷移(入力待ち)タスク
///-----------------------------------------------------------------
public class ServerTaskToBattleMainAction : ServerTaskBase
{

    ///-----------------------------------------------
    public ServerTaskToBattleMainAction()
    {
    }

    ///-----------------------------------------------
    protected override bool Entry()
    {
        return( true );
    }

    ///-----------------------------------------------
    protected override bool Exec()
    {
        BattleServer.Instance.BattleInfo.HandsAndUnitsStateUpdate();	// ステータス更新

        // オートモードでない場合は入力待ちアクションを登録
        if( !BattleServer.Instance.BattleInfo.GetTurnPlayer().AutoAttackMode )
        {
            Battle.Dbg.BattleDebug.Instance.AddLog( "\n メインフェーズ遷移" );
            Battle.Dbg.BattleDebug.Instance.AddLog( "入力待ち" );

            // The input-wait action is built from both players and the progress info, and is
            // queued only outside auto attack mode.
            BattleServer.Instance.ActionManagerServer.AddAction( new ActionInfoToBattleMain( BattleServer.Instance.BattleInfo.MyPlayer,
                                                                                                BattleServer.Instance.BattleInfo.OpponentPlayer,
                                                                                                BattleServer.Instance.BattleInfo.ProgressInfo ), false );
            
            // リプレイであれば制御する
            if (SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY)
            {
                // Replay commands are scheduled only in this branch, so a turn in auto attack mode
                // does not consume a recorded command here.
                CheckReplay();
            }
        }
        else
        {
            // In auto attack mode there is no input to wait for, so only the players' state is
            // sent.
            BattleServer.Instance.ActionManagerServer.AddAction( new ActionInfoPlayerUpdate(BattleServer.Instance.BattleInfo.MyPlayer, BattleServer.Instance.BattleInfo.OpponentPlayer), false);
        }

        return( true );
    }

    ///-----------------------------------------------
    protected override bool Leave()
    {
        return( true );
    }

    /// <summary>
    /// Each call schedules at most one recorded command, which is what moves a replayed main phase
    /// forward.
    /// </summary>
    private void CheckReplay()
    {
        // 送信人物に応じてリプレイが対応するコマンドを発行することで進めていく
        OperationControllerReplay controller = (OperationControllerReplay)OperationControllerBase.Instance;
        ServerPlayerInfo player = BattleServer.Instance.BattleInfo.GetTurnPlayer();
        // The turn player's command is tried first; the rival's command is the fallback.
        var cmd = controller.GetCommnad(Timing.Main, player.Index);
        if (cmd == null)
        {
            cmd = controller.GetCommnad(Timing.Main, BattleServer.Instance.BattleInfo.GetRivalPlayer(player.Index).Index);
            if (cmd == null)
            {
                // With no command for either player, no watcher is set and the replay ends through
                // the disconnection command.
                controller.DisConnectionCommand();
                return;
            }
        }

        // The recorded command type selects the handler; unknown types fall to the default case,
        // which only logs.
        Battle.Dbg.CommandDefine.ECommand type = (Battle.Dbg.CommandDefine.ECommand)cmd.CommandType;

        // 時間が来たらパラメータ分の処理を行う：自分の場合は関数を呼び出し,　相手の場合はサーバー処理
        TimeController timer = UITurnEndChecker.Instance.Timer;
        // The branch depends on the command's SendPlayer, not on which lookup found it. A
        // rival-lookup command sent by the local player still goes through the Sender.
        bool IsMy = cmd.SendPlayer == BattleServer.Instance.BattleInfo.MyPlayer.Index;
        if (IsMy)
        {
            switch(type)
            {
                case CommandDefine.ECommand.Surrender:
                    // Each case registers a watcher at cmd.Time with a lambda that captures cmd,
                    // so the recorded time and parameters are read when the watcher fires.
                    // Commands with two targets, such as evolve and override, pass Parameters[0]
                    // and Parameters[1].
                    timer.SetWatcher(cmd.Time, true, ()=> { BattleServer.Instance.Sender.SendSurrender(cmd.Time); } );
                    break;
                case CommandDefine.ECommand.UnitSummons:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Sender.SendUnitDrive(cmd.Parameters[0], cmd.Time); } );
                    break;
                case CommandDefine.ECommand.UnitEvolve:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Sender.SendUnitEvolve(cmd.Parameters[0], cmd.Parameters[1], cmd.Time); } );
                    break;
                case CommandDefine.ECommand.UnitAttack:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Sender.SendUnitAttack(cmd.Parameters[0], cmd.Time); } );
                    break;
                case CommandDefine.ECommand.UnitEvacuation:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Sender.SendUnitEvacuation(cmd.Parameters[0], cmd.Time); } );
                    break;
                case CommandDefine.ECommand.HandDiscard:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Sender.SendHandDiscard(cmd.Parameters[0], cmd.Time); } );
                    break;
                case CommandDefine.ECommand.HandUse:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Sender.SendHandUse(cmd.Parameters[0], cmd.Time); } );
                    break;
                case CommandDefine.ECommand.HandOverride:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Sender.SendHandOverride(cmd.Parameters[0], cmd.Parameters[1], cmd.Time); } );
                    break;
                case CommandDefine.ECommand.TriggerZoneSet:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Sender.SendTriggerZoneSet(cmd.Parameters[0], cmd.Time); } );
                    break;
                case CommandDefine.ECommand.AutoAttack:
                    // A local auto attack is replayed by clicking the auto-attack button object
                    // rather than by a Sender call.
                    timer.SetWatcher(cmd.Time, true, () => { BattleObjects.Get<AutoAttackButton>(EObject.AutoAttack).OnClick(); } );
                    break;
                case CommandDefine.ECommand.TurnEnd:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Sender.SendTurnEnd(cmd.Time);} );
                    break;
                case CommandDefine.ECommand.DisConnection:
                    // Disconnection passes the recorded parameter but no time.
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Sender.SendDisConnectionResult(cmd.Parameters[0]); } );
                    break;
                default:
                    // No watcher is set for this type, so nothing is scheduled for the command.
                    UnityEngine.Debug.Log("【自分側】呼ばれちゃいけないコマンド:" + type);
                    break;
            }
 
        }
        else
        {
            // The opponent side calls the matching Listener server handlers with the command's
            // SendPlayer and time; most of them take null as the last argument.
            switch (type)
            {
                case CommandDefine.ECommand.Surrender:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Listener.OnServerSurrender(cmd.SendPlayer, cmd.Time); });
                    break;
                case CommandDefine.ECommand.UnitSummons:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Listener.OnServerUnitDrive(cmd.SendPlayer, cmd.Time,cmd.Parameters[0], null); });
                    break;
                case CommandDefine.ECommand.UnitEvolve:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Listener.OnServerUnitEvolve(cmd.SendPlayer, cmd.Time, cmd.Parameters[0], cmd.Parameters[1], null); });
                    break;
                case CommandDefine.ECommand.UnitAttack:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Listener.OnServerUnitAttack(cmd.SendPlayer, cmd.Time, cmd.Parameters[0], null); });
                    break;
                case CommandDefine.ECommand.UnitEvacuation:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Listener.OnServerUnitEvacuation(cmd.SendPlayer, cmd.Time, cmd.Parameters[0], null); });
                    break;
                case CommandDefine.ECommand.HandDiscard:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Listener.OnServerHandDiscard(cmd.SendPlayer, cmd.Time, cmd.Parameters[0], null); });
                    break;
                case CommandDefine.ECommand.HandUse:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Listener.OnServerHandUse(cmd.SendPlayer, cmd.Time, cmd.Parameters[0], null); });
                    break;
                case CommandDefine.ECommand.HandOverride:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Listener.OnServerHandOverride(cmd.SendPlayer, cmd.Time, cmd.Parameters[0], cmd.Parameters[1], null); });
                    break;
                case CommandDefine.ECommand.TriggerZoneSet:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Listener.OnServerTriggerZoneSet(cmd.SendPlayer, cmd.Time, cmd.Parameters[0], null); });
                    break;
                case CommandDefine.ECommand.AutoAttack:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Listener.OnServerAutoAttack(cmd.SendPlayer, cmd.Time); });
                    break;
                case CommandDefine.ECommand.TurnEnd:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Listener.OnServerTurnEnd(cmd.SendPlayer, cmd.Time, null);} );
                    break;
                case CommandDefine.ECommand.DisConnection:
                    timer.SetWatcher(cmd.Time, true, () => { BattleServer.Instance.Listener.OnDisConnectionResult(cmd.SendPlayer, cmd.Parameters[0], cmd.Time); });
                    break;
                default:
                    // As on the local side, this type is only logged and no watcher is set.
                    UnityEngine.Debug.Log("【相手側】呼ばれちゃいけないコマンド:" + type);
                    break;
            }
        }
    }
};
}
