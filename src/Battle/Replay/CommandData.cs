/*
 * Splits a battle log's command list into per-timing, per-player queues so a replay can hand out
 * recorded commands one at a time. The constructor runs CreateCommandList once for each Timing
 * with its selector. Each pass scans the whole log in order and appends matching commands to a
 * Commands store, which files them by sending player and keeps a read cursor per player.
 * GetCommand returns the command at that player's cursor for the requested timing and, unless told
 * not to, advances the cursor. Commands of type DeckEntry or DirectionEnd match no selector and
 * are never handed out.
 */
using System.Collections.Generic;
using Battle.Dbg;

namespace Battle.Replay
{
    /// <summary>
    /// コマンド情報
    /// </summary>
    public class CommandData
    {
        /// <summary>
        /// 管理するタイミング
        /// </summary>
        public enum Timing
        { 
            /// <summary>
            /// Each value gets its own Commands store in the constructor, so GetCommand can be
            /// called with any of them without a missing-key failure.
            /// </summary>
            Mulligan,       // マリガン
            Main,           // メイン
            Block,          // ブロック
            Intercept,      // 割り込み
            Target,         // 攻撃対象選択
            Choose,         // カード選択
            DisConnection,  // 切断
        }

        /// <summary>
        /// 選別メソッド
        /// </summary>
        /// <param name="type"> 調べるタイプ </param>
        /// <returns>　trueの場合指定のタイプの物として格納対象　</returns>
        private delegate bool commandSelect(Dbg.CommandDefine.ECommand type);

        /// <summary>
        /// 内容を保存
        /// </summary>
        private class Commands
        {
            // playerID : コマンド情報
            Dictionary<int, List<BattleLogData.LogDataCommands.LogDataCommand>> m_List = new Dictionary<int, List<BattleLogData.LogDataCommands.LogDataCommand>>();

            // playerID : 現在参照中の番地
            Dictionary<int, int> m_IndexList = new Dictionary<int, int>();

            /// <summary>
            /// コンストラクタ
            /// </summary>
            public Commands()
            {
            }

            /// <summary>
            /// コマンドを追加
            /// </summary>
            /// <param name="command"></param>
            public void AddCommand(BattleLogData.LogDataCommands.LogDataCommand command)
            {
                // Commands are grouped by the player who sent them. The first command from a
                // player creates both that player's list and its cursor at 0, so the two
                // dictionaries always hold the same keys.
                int playerID = command.SendPlayer;
                if (!m_List.ContainsKey(playerID))
                {
                    // 初追加：初期化する
                    m_List.Add(playerID, new List<BattleLogData.LogDataCommands.LogDataCommand>());
                    m_IndexList.Add(playerID, 0);
                }

                // Appending keeps log order, because CreateCommandList feeds commands in the order
                // they appear in the log.
                m_List[playerID].Add(command);
            }

            /// <summary>
            /// コマンドの取得
            /// </summary>
            /// <param name="playerIndex">プレイヤーID</param>
            /// <param name="isProgression">再生を進めるか</param>
            /// <returns></returns>
            public BattleLogData.LogDataCommands.LogDataCommand GetCommand( int playerIndex, bool isProgression)
            {
                // A player who sent no command for this timing has no cursor entry, so null is
                // returned. Checking m_IndexList alone is enough because AddCommand fills both
                // dictionaries together.
                if(!m_IndexList.ContainsKey(playerIndex))
                {
                    return null;
                }

                // A cursor at or past the end means every recorded command for this player and
                // timing has been handed out. With two commands queued, the third progressing call
                // returns null.
                if(m_IndexList[playerIndex] >= m_List[playerIndex].Count)
                {
                    return null;
                }

                BattleLogData.LogDataCommands.LogDataCommand command = m_List[playerIndex][m_IndexList[playerIndex]];
                // With isProgression false the same command comes back on the next call, so a
                // caller can look ahead without consuming it.
                if (isProgression == true)
                {
                    ++m_IndexList[playerIndex];
                }

                // Every successful lookup, including a look-ahead, writes the command's index,
                // type, sender and time to the Unity log.
                UnityEngine.Debug.Log("【" + command.Index + "】" + (CommandDefine.ECommand)command.CommandType + " Player:" + command.SendPlayer + " Time:" + command.Time);
                return command;
            }
        }

        /// <summary>
        /// ログデータ
        /// </summary>
        BattleLogData m_BaseData;

        /// <summary>
        /// 何のタイミングのコマンド情報か、プレイヤー状態で管理
        /// </summary>
        Dictionary<Timing, Commands> m_Data = new Dictionary<Timing, Commands>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data"></param>
        public CommandData( BattleLogData data )
        {
            // The log must be stored before the CreateCommandList calls, because each of them
            // reads m_BaseData.Commands.
            m_BaseData = data;
            // Each of the seven passes reads the full log, so building costs seven scans of the
            // command list.
            CreateCommandList(Timing.Mulligan, SelectMulliganCommand);
            CreateCommandList(Timing.Main, SelectMainCommand);
            CreateCommandList(Timing.Block, SelectBlockCommand);
            CreateCommandList(Timing.Intercept, SelectIntercept);
            CreateCommandList(Timing.Target, SelectTargetCommand);
            CreateCommandList(Timing.Choose, SelectChooseCommand);
            CreateCommandList(Timing.DisConnection, SelectDisConnectionCommand);
        }

        /// <summary>
        /// ログデータを取得
        /// </summary>
        public BattleLogData BaseData
        {
            get { return m_BaseData; }
        }

        /// <summary>
        /// 次のコマンドを取得する
        /// </summary>
        /// <param name="timing"> 探しているタイミング </param>
        /// <param name="playerIndex"> プレイヤーインデックス </param>
        /// <param name="isProgression"> （デバッグ用）呼ばれたときに参照場所を進めるか </param>
        /// <returns> 見つからない場合はnullが戻り値 </returns>
        public BattleLogData.LogDataCommands.LogDataCommand GetCommand( Timing timing, int playerIndex , bool isProgression = true)
        {
            // The timing key always exists after construction. Null comes back when the player has
            // no commands for that timing or its queue is used up.
            return m_Data[timing].GetCommand(playerIndex, isProgression);
        }

        /// <summary>
        /// コマンド情報を作る
        /// </summary>
        /// <param name="timing"> 作るタイミング </param>
        /// <param name="checkFunc"> タイプごとのチェック関数 </param>
        private void CreateCommandList( Timing timing, commandSelect checkFunc )
        {
            // A second call for the same timing appends new matches to the existing store rather
            // than replacing it.
            if (!m_Data.ContainsKey(timing))
            {
                m_Data.Add(timing, new Commands());
            }

            for (int i = 0; i < m_BaseData.Commands.Commands.Count; ++i)
            {
                BattleLogData.LogDataCommands.LogDataCommand command = m_BaseData.Commands.Commands[i];
                // The stored integer CommandType is cast to ECommand so the selector can compare
                // enum values.
                if (checkFunc((CommandDefine.ECommand)command.CommandType))
                {
                    m_Data[timing].AddCommand(command);
                }
            }
        }

        /// <summary>
        /// マリガンのコマンドか確認
        /// </summary>
        /// <returns> trueのとき Mulligan </returns>
        private bool SelectMulliganCommand(Dbg.CommandDefine.ECommand type)
        {
            return type == CommandDefine.ECommand.Mulligan;
        }

        /// <summary>
        /// メインフェーズのコマンドか確認
        /// </summary>
        /// <returns> trueのときMainに割り当てられる物 </returns>
        private bool SelectMainCommand(Dbg.CommandDefine.ECommand type)
        {
            // Main is the catch-all. A command lands here only if it is neither of the two ignored
            // types nor claimed by another selector, so a command queued under another timing is
            // not also queued under Main.
            return  (
                    (type != CommandDefine.ECommand.DeckEntry) &&       // 不要なもの
                    (type != CommandDefine.ECommand.DirectionEnd) &&    // 不要なもの
                    (SelectMulliganCommand(type) == false) &&
                    (SelectBlockCommand(type) == false) &&
                    (SelectIntercept(type) == false) &&
                    (SelectTargetCommand(type) == false) &&
                    (SelectChooseCommand(type) == false) &&
                    (SelectDisConnectionCommand(type) == false)
                    );
        }

        /// <summary>
        /// ブロックコマンドか確認
        /// </summary>
        /// <param name="type"> 調べるタイプ </param>
        /// <returns></returns>
        private bool SelectBlockCommand(Dbg.CommandDefine.ECommand type)
        {
            return type == CommandDefine.ECommand.UnitBlock;
        }

        /// <summary>
        /// インターセプトのコマンドか確認
        /// </summary>
        /// <returns> trueのときInterceptに割り当てられる物 </returns>
        private bool SelectIntercept(Dbg.CommandDefine.ECommand type)
        {
            return type == CommandDefine.ECommand.InterceptIsUse;
        }

        /// <summary>
        /// ターゲットのコマンドか確認
        /// </summary>
        /// <param name="type"> 調べるタイプ </param>
        /// <returns>　trueの場合指定のタイプの物として格納対象　</returns>
        private bool SelectTargetCommand( Dbg.CommandDefine.ECommand type)
        {
            return type == CommandDefine.ECommand.UnitTarget;
        }

        /// <summary>
        /// 選択のコマンドか確認
        /// </summary>
        /// <param name="type"> 調べるタイプ </param>
        /// <returns>　trueの場合指定のタイプの物として格納対象　</returns>
        private bool SelectChooseCommand( Dbg.CommandDefine.ECommand type )
        {
            return type == CommandDefine.ECommand.CardSelect;
        }

        /// <summary>
        /// 切断のコマンドか確認
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool SelectDisConnectionCommand(Dbg.CommandDefine.ECommand type )
        {
            return type == CommandDefine.ECommand.DisConnection;
        }
    }
}
