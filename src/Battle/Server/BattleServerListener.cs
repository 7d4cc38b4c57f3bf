/*
 * Receives battle events from the network layer and turns each one into queued work, without doing
 * game logic itself. OnAction handlers wrap incoming ActionInfo data in a matching BattleAction
 * object and hand it to the action manager. OnServer handlers record a debug command, then either
 * enqueue a ServerTask or add indexes to the shared target or intercept lists in
 * BattleServer.Instance.BattleInfo.OtherInfo. OnDebug handlers change player, card, unit or joker
 * state directly and then usually queue a ServerTaskToBattleMain. The three managers must be
 * injected through the write-only properties before any handler runs, because the handlers call
 * them without null checks.
 */
using UnityEngine;


namespace Battle.Server
{
    // 受信クラス
    public class BattleServerListener : MonoBehaviour
    {
        // タスク管理
        BattleServerTaskManager m_TaskManger;
        // アクション管理
        BattleActionManager m_ActionManager;
        /// <summary>ネットワーク情報</summary>
        Alralin.Modules.Game.Network.IEventListener m_NetworkListener = null;

        /// <summary>
        /// タスクマネージャー
        /// </summary>
        public BattleServerTaskManager TaskManager
        {
            // Write-only injection point. The private AddTask helper puts tasks on this manager.
            // Debug handlers and OnDisConnectionResult go through
            // BattleServer.Instance.TaskManager instead. If this is never set, the first AddTask
            // call throws NullReferenceException.
            set { m_TaskManger = value; }
        }

        /// <summary>
        /// アクションマネージャー
        /// </summary>
        public BattleActionManager ActionManager
        {
            // Write-only injection point. Every OnAction handler calls AddAction or AddActionTop
            // on this manager, so it must be assigned before any action data arrives, or those
            // calls throw NullReferenceException.
            set { m_ActionManager = value; }
        }

        /// <summary>
        /// ネットワーク情報登録
        /// </summary>
        public Alralin.Modules.Game.Network.IEventListener NetworkListener
        {
            // Write-only injection point. The field starts as null, so CleanUpNetwork throws until
            // a listener has been assigned here.
            set { m_NetworkListener = value; }
        }

        /// <summary>
        /// 再接続確認処理
        /// </summary>
        public UnityEngine.Events.UnityEvent onUnFreezeTime = new UnityEngine.Events.UnityEvent();

        /// <summary>
        /// リプレイの再開要求結果
        /// </summary>
        public void OnUnFreezeTime()
        {
            // Subscribers to onUnFreezeTime run first, before anything is sent back. This keeps
            // their local state ready before the response and the mulligan list go out.
            onUnFreezeTime.Invoke();
            // This path replies with UnFreezeResponse and then sends the mulligan list.
            // OnUnFreezeResponse below does the same minus this reply, so only one side of the
            // exchange sends it.
            BattleServer.Instance.Sender.UnFreezeResponse();
            // Sent last, after the unfreeze reply. The sequence is: notify listeners, reply, then
            // resend the mulligan list.
            BattleServer.Instance.Sender.SendMulliganList();
        }

        /// <summary>
        /// バトルに戻ったときの処理
        /// </summary>
        public void OnUnFreezeResponse()
        {
            // Same listener notification as OnUnFreezeTime. Because this handles the response
            // itself, no further UnFreezeResponse is sent; only the mulligan list follows.
            onUnFreezeTime.Invoke();
            BattleServer.Instance.Sender.SendMulliganList();
        }

        /// <summary>
        /// ネットワークの後処理
        /// </summary>
        public void CleanUpNetwork()
        {
            // Delegates cleanup to the injected listener. It has no null guard, so calling this
            // before NetworkListener is set, or after it is cleared, throws.
            m_NetworkListener.CleanUpEvents();
        }

        /// <summary>
        /// 相手の接続チェック
        /// </summary>
        public void RivalConnectionCheck(int playerId, ConnectionCheck.RivalConnection.EType type)
        {
            // A time of 0.0f tells the three-argument overload to start a response check rather
            // than a base-time check.
            RivalConnectionCheck(playerId, type, 0.0f);
        }

        /// <summary>
        /// 相手の接続チェック
        /// </summary>
        public void RivalConnectionCheck(int playerId, ConnectionCheck.RivalConnection.EType type, float time)
        {
            // The whole check is skipped when the game manager's MageNetwork flag is false. No
            // connection check starts in that mode.
            if (!Alralin.Modules.Managers.GameManager.Instance.MageNetwork)
            {
                return;
            }

            // ターゲット表示リストならチェックしない
            if (BattleServer.Instance.BattleInfo.OtherInfo.IsTargetList)
            {
                // Leaves without starting a check while OtherInfo reports IsTargetList.
                return;
            }

            // 自分なら判定しない
            if (playerId == BattleServer.Instance.BattleInfo.MyPlayer.Index)
            {
                return;
            }

            // The time value picks the check type. With exactly 0.0f, as passed by the
            // two-argument overload, RivalResponseCheckStart runs. Any other value, for example
            // 5.0f, reaches RivalBaseTimeCheckStart(type, 5.0f) below.
            if(time == 0.0f)
            {
                BattleServer.Instance.ConnectionCheck.RivalResponseCheckStart(type);
                return;
            }

            // Reached only when time is non-zero and the player is not the local player.
            BattleServer.Instance.ConnectionCheck.RivalBaseTimeCheckStart(type, time);
        }

        /// <summary>
        /// サーバーからの応答チェック
        /// </summary>
        public void ReceiveResponse(int playerId)
        {
            // Same MageNetwork guard as RivalConnectionCheck. Responses are ignored entirely when
            // the flag is false.
            if (!Alralin.Modules.Managers.GameManager.Instance.MageNetwork)
            {
                return;
            }

            // 自分はスルー
            if (playerId == BattleServer.Instance.BattleInfo.MyPlayer.Index)
            {
                return;
            }

            // Reported to ConnectionCheck only for the other player's id. An id equal to
            // MyPlayer.Index has already returned above.
            BattleServer.Instance.ConnectionCheck.ReceiveResponse();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void OnActionInitialize(ActionInfoInitialize data)
        {
            // Each OnAction handler from here on follows the same pattern: wrap the received info
            // object in its matching BattleAction type and append it with AddAction. Data is not
            // inspected or validated here, so a null argument is passed straight to the action's
            // constructor.
            m_ActionManager.AddAction(new BattleActionInitialize(data));
        }

        /// <summary>
        /// バトル準備開始
        /// </summary>
        public void OnActionBattleEntry(ActionInfoBattleEntry data)
        {
            m_ActionManager.AddAction(new BattleActionBattleEntry(data));
        }

        /// <summary>
        /// バトルメイン開始
        /// </summary>
        public void OnActionBattleStart(ActionInfoBattleStart data)
        {
            m_ActionManager.AddAction(new BattleActionBattleStart(data));
        }

        /// <summary>
        /// バトルメインへの移行処理
        /// </summary>
        public void OnActionToBattleMain(ActionInfoToBattleMain data)
        {
            m_ActionManager.AddAction(new BattleActionToBattleMain(data));
        }

        /// <summary>
        /// リザルト
        /// </summary>
        public void OnActionResult(ActionInfoResult data)
        {
            m_ActionManager.AddAction(new BattleActionResult(data));
        }

        /// <summary>
        /// リザルト終了処理
        /// </summary>
        public void OnActionResultEnd(ActionInfoResultEnd data)
        {
            m_ActionManager.AddAction(new BattleActionResultEnd(data));
        }

        /// <summary>
        /// ターン開始
        /// </summary>
        public void OnActionTurnStart(ActionInfoTurnStart data)
        {
            m_ActionManager.AddAction(new BattleActionTurnStart(data));
        }

        /// <summary>
        /// ターン開始変更分
        /// </summary>
        public void OnActionTurnStartUpdate(ActionInfoTurnStartUpdate data)
        {
            m_ActionManager.AddAction(new BattleActionTurnStartUpdate(data));
        }

        /// <summary>
        /// ターン終了
        /// </summary>
        public void OnActionTurnEnd(ActionInfoTurnEnd data)
        {
            m_ActionManager.AddAction(new BattleActionTurnEnd(data));
        }

        /// <summary>
        /// ターン変更
        /// </summary>
        public void OnActionTurnChange(ActionInfoTurnChange data)
        {
            m_ActionManager.AddAction(new BattleActionTurnChange(data));
        }

        /// <summary>
        /// 連携パワー変更
        /// </summary>
        public void OnActionCpChange(ActionInfoCpChange data)
        {
            m_ActionManager.AddAction(new BattleActionCpChange(data));
        }

        /// <summary>
        /// バトルフェイズ開始
        /// </summary>
        public void OnActionUnitBattleStart(ActionInfoUnitBattleStart data)
        {
            m_ActionManager.AddAction(new BattleActionUnitBattleStart(data));
        }

        /// <summary>
        /// ブロック宣言
        /// </summary>
        public void OnActionUnitBlock(ActionInfoUnitBlock data)
        {
            m_ActionManager.AddAction(new BattleActionUnitBlock(data));
        }

        /// <summary>
        /// ユニットバトル
        /// </summary>
        public void OnActionUnitBattle(ActionInfoUnitBattle data)
        {
            m_ActionManager.AddAction(new BattleActionUnitBattle(data));
        }

        /// <summary>
        /// ユニットバトルエンド
        /// </summary>
        public void OnActionUnitBattleEnd(byte[] data)
        {
            // This handler receives raw bytes instead of a typed object and deserializes them as
            // ActionInfoUnitBattle. Malformed data fails inside Serializer.Deserialize before
            // anything is queued.
            ActionInfoUnitBattle unitBattle = Serializer.Deserialize<ActionInfoUnitBattle>(data);

            // The deserialized data is queued as an ordinary BattleActionUnitBattle, the same
            // action type that OnActionUnitBattle creates.
            m_ActionManager.AddAction(new BattleActionUnitBattle(unitBattle));
        }

        /// <summary>
        /// ユニットバトル中断
        /// </summary>
        public void OnActionUnitBattleCancel(ActionInfoUnitBattleCancel data)
        {
            m_ActionManager.AddAction(new BattleActionUnitBattleCancel(data));
        }

        /// <summary>
        /// ユニット破壊
        /// </summary>
        public void OnActionUnitBreak(ActionInfoUnitBreak data)
        {
            m_ActionManager.AddAction(new BattleActionUnitBreak(data));
        }

        /// <summary>
        /// ユニットバウンス
        /// </summary>
        public void OnActionUnitBounce(ActionInfoUnitBounce data)
        {
            m_ActionManager.AddAction(new BattleActionUnitBounce(data));
        }

        /// <summary>
        /// ユニット能力使用
        /// </summary>
        public void OnActionUnitAbility(ActionInfoUnitAbility data)
        {
            m_ActionManager.AddAction(new BattleActionUnitAbility(data));
        }

        /// <summary>
        /// ユニット登場
        /// </summary>
        public void OnActionUnitSummons(ActionInfoUnitSummons data)
        {
            m_ActionManager.AddAction(new BattleActionUnitSummons(data));
        }

        /// <summary>
        /// ユニット進化
        /// </summary>
        public void OnActionUnitEvolve(ActionInfoUnitEvolve data)
        {
            m_ActionManager.AddAction(new BattleActionUnitEvolve(data));
        }

        /// <summary>
        /// ユニット退避
        /// </summary>
        public void OnActionUnitEvacuation(ActionInfoUnitEvacuation data)
        {
            m_ActionManager.AddAction(new BattleActionUnitEvacuation(data));
        }

        /// <summary>
        /// ユニットクロックアップ
        /// </summary>
        public void OnActionUnitClockUp(ActionInfoUnitClockUp data)
        {
            m_ActionManager.AddAction(new BattleActionUnitClockUp(data));
        }

        /// <summary>
        /// ユニットオーバクロック
        /// </summary>
        public void OnActionUnitOverClock(ActionInfoUnitOverClock data)
        {
            m_ActionManager.AddAction(new BattleActionUnitOverClock(data));
        }

        /// <summary>
        /// ユニットレスト
        /// </summary>
        public void OnActionUnitDeactivate(ActionInfoUnitDeactivate data)
        {
            m_ActionManager.AddAction(new BattleActionUnitDeactivate(data));
        }

        /// <summary>
        /// トリガー設置
        /// </summary>
        public void OnActionTriggerZoneSet(ActionInfoTriggerZoneSet data)
        {
            m_ActionManager.AddAction(new BattleActionTriggerZoneSet(data));
        }

        /// <summary>
        /// トリガー破壊
        /// </summary>
        public void OnActionTriggerZoneBreak(ActionInfoTriggerZoneBreak data)
        {
            m_ActionManager.AddAction(new BattleActionTriggerZoneBreak(data));
        }

        /// <summary>
        /// 追撃使用
        /// </summary>
        public void OnActionInterceptSelect(ActionInfoInterceptSelect data)
        {
            m_ActionManager.AddAction(new BattleActionInterceptSelect(data));
        }

        /// <summary>
        /// マリガンドロー
        /// </summary>
        public void OnActionMulliganHandDraw(ActionInfoMulliganHandDraw data)
        {
            m_ActionManager.AddAction(new BattleActionMulliganHandDraw(data));
        }

        /// <summary>
        /// 手札ドロー
        /// </summary>
        public void OnActionHandDraw(ActionInfoHandDraw data)
        {
            m_ActionManager.AddAction(new BattleActionHandDraw(data));
        }

        /// <summary>
        /// 手札使用
        /// </summary>
        public void OnActionHandUse(ActionInfoHandUse data)
        {
            m_ActionManager.AddAction(new BattleActionHandUse(data));
        }

        /// <summary>
        /// 手札上書き
        /// </summary>
        public void OnActionHandOverride(ActionInfoHandOverride data)
        {
            m_ActionManager.AddAction(new BattleActionHandOverride(data));
        }

        /// <summary>
        /// 手札破壊
        /// </summary>
        public void OnActionHandDiscard(ActionInfoHandDiscard data)
        {
            m_ActionManager.AddAction(new BattleActionHandDiscard(data));
        }

        /// <summary>
        /// 手札破棄
        /// </summary>
        public void OnActionHandBreak(ActionInfoHandBreak data)
        {
            m_ActionManager.AddAction(new BattleActionHandBreak(data));
        }

        /// <summary>
        /// デッキカード
        /// </summary>
        public void OnActionDeckCard(ActionInfoDeckCard data)
        {
            m_ActionManager.AddAction(new BattleActionDeckCard(data));
        }

        /// <summary>
        /// ぶんけつ中のカードを除外用のストックヅーンへ移動
        /// </summary>
        public void OnLibraryExclusion(ActionInfoLibraryExclusion data)
        {
            m_ActionManager.AddAction(new BattleActionLibraryExclusion(data));
        }

        /// <summary>
        /// マリガン選択カード
        /// </summary>
        public void OnActionSelectMulligan(ActionInfoSelectMulligan data)
        {
            m_ActionManager.AddAction(new BattleActionSelectMulligan(data));
        }

        /// <summary>
        /// ターゲット選択カード
        /// </summary>
        public void OnActionSelectTarget(ActionInfoSelectTarget data)
        {
            m_ActionManager.AddAction(new BattleActionSelectTarget(data));
        }

        /// <summary>
        /// ブロック選択カード
        /// </summary>
        public void OnActionSelectBlock(ActionInfoSelectBlock data)
        {
            m_ActionManager.AddAction(new BattleActionSelectBlock(data));
        }

        /// <summary>
        /// カード選択
        /// </summary>
        public void OnActionSelectCard(ActionInfoSelectCard data)
        {
            m_ActionManager.AddAction(new BattleActionSelectCard(data));
        }

        /// <summary>
        /// プレイヤー更新
        /// </summary>
        public void OnActionPlayerUpdate(ActionInfoPlayerUpdate data)
        {
            m_ActionManager.AddAction(new BattleActionPlayerUpdate(data));
        }

        /// <summary>
        /// サーバーエラー用
        /// </summary>
        public void OnActionError(ActionInfoError data)
        {
            // Errors are queued with AddActionTop. Every other OnAction handler here calls
            // AddAction.
            m_ActionManager.AddActionTop(new BattleActionError(data));
        }

        /// <summary>
        /// UIに送る能力情報
        /// </summary>
        public void OnActionAbilityUi(ActionInfoAbilityUi data)
        {
            m_ActionManager.AddAction(new BattleActionAbilityUi(data));
        }

        /// <summary>
        /// 現在のタスクを間に挟むか（中断確認用）
        /// </summary>
        private void AddTask(ServerTaskBase task, ServerTaskBase currentTask)
        {
            // With no current task the new task is appended through AddTask. With a current task,
            // AddTaskInterruptFront receives both, so the new task is placed relative to the one
            // already in progress. Handlers called without their optional currentTask argument
            // therefore always append.
            if (currentTask == null)
            {
                m_TaskManger.AddTask(task);
            }
            else
            {
                // Argument order matters here: the existing task comes first and the new task
                // second.
                m_TaskManger.AddTaskInterruptFront(currentTask, task);
            }
        }

        /// <summary>
        /// ユニット登場
        /// </summary>
        public void OnServerUnitDrive(int sendPlayer, int remainingSecond, int cardIndex, ServerTaskBase currentTask = null)
        {
            // Each OnServer handler first records the command with the debug recorder, using the
            // sending player, the remaining seconds and the command's integer arguments. Only then
            // is the task queued, so the recorded sequence follows the order in which messages
            // arrive.
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.UnitSummons, sendPlayer, remainingSecond, new int[] { cardIndex });

            // The summon task is created with Ability_Timing.Summon and false. The debug summon
            // handler below may instead choose Evolution timing based on the card category.
            AddTask(new ServerTaskUnitSummons(sendPlayer, cardIndex, Ability.Ability_Timing.Summon, false), currentTask);
        }

        /// <summary>
        /// ユニット進化
        /// </summary>
        public void OnServerUnitEvolve(int sendPlayer, int remainingSecond, int cardIndex, int unitIndex, ServerTaskBase currentTask = null)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.UnitEvolve, sendPlayer, remainingSecond, new int[] { cardIndex, unitIndex });

            AddTask(new ServerTaskUnitEvolve(sendPlayer, cardIndex, unitIndex), currentTask);
        }

        /// <summary>
        /// ユニット攻撃
        /// </summary>
        public void OnServerUnitAttack(int sendPlayer, int remainingSecond, int unitIndex, ServerTaskBase currentTask = null)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.UnitAttack, sendPlayer, remainingSecond, new int[] { unitIndex });

            AddTask(new ServerTaskUnitAttack(sendPlayer, unitIndex), currentTask);
        }

        /// <summary>
        /// ユニットブロック
        /// </summary>
        public void OnServerUnitBlock(int sendPlayer, int remainingSecond, int unitIndex)
        {
            // Block and target selections create no task. The chosen unit index is appended to
            // OtherInfo's target list, and remainingSecond is used only in the debug record.
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.UnitBlock, sendPlayer, remainingSecond, new int[] { unitIndex });

            // ターゲットに登録
            BattleServer.Instance.BattleInfo.OtherInfo.AddTargetList(new int[] { unitIndex });
        }

        /// <summary>
        /// ユニット退避
        /// </summary>
        public void OnServerUnitEvacuation(int sendPlayer, int remainingSecond, int unitIndex, ServerTaskBase currentTask = null)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.UnitEvacuation, sendPlayer, remainingSecond, new int[] { unitIndex });

            AddTask(new ServerTaskUnitEvacuation(sendPlayer, unitIndex), currentTask);
        }

        /// <summary>
        /// ユニットターゲット
        /// </summary>
        public void OnServerUnitTarget(int sendPlayer, int remainingSecond, int[] unitIndexes, ServerTaskBase currentTask = null)
        {
            // Like the block handler, the whole index array is added to the target list unchanged,
            // with no task queued. An empty array is recorded and passed through as empty.
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.UnitTarget, sendPlayer, remainingSecond, unitIndexes);

            // ターゲットに登録
            BattleServer.Instance.BattleInfo.OtherInfo.AddTargetList(unitIndexes);
        }

        /// <summary>
        /// オートバトル
        /// </summary>
        public void OnServerAutoAttack(int sendPlayer, int remainingSecond)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.AutoAttack, sendPlayer, remainingSecond, new int[] { });

            // Auto attack takes no currentTask parameter and passes null, so it is always appended
            // after existing tasks.
            AddTask(new ServerTaskAutoAttack(sendPlayer), null);
        }

        /// <summary>
        /// 追撃
        /// </summary>
        public void OnServerInterceptIsUse(int sendPlayer, int remainingSecond, int index)
        {
            // The single index is recorded, then wrapped in a one-element array for
            // AddInterceptList. This goes to the intercept list rather than the target list used
            // by block and target selection.
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.InterceptIsUse, sendPlayer, remainingSecond, new int[] { index });

            int[] list = new int[] { index };

            // ターゲットに登録
            BattleServer.Instance.BattleInfo.OtherInfo.AddInterceptList(list);
        }

        /// <summary>
        /// 手札の破壊（手札から捨てるときのみ使用し、能力による使用時は内包判定側で行う。
        /// してはいけない判定はここで行います）
        /// </summary>
        public void OnServerHandDiscard(int sendPlayer, int remainingSecond, int index, ServerTaskBase currentTask = null)
        {
            // Only the player and the hand index are given to ServerTaskHandDiscard.
            // remainingSecond is kept solely in the debug record.
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.HandDiscard, sendPlayer, remainingSecond, new int[] { index });

            // 手札から捨てるときのみ使用し、能力による使用時は内包判定側で行う
            // してはいけない判定はここで行います
            AddTask(new ServerTaskHandDiscard(sendPlayer, index), currentTask);
        }

        /// <summary>
        /// 手札使用
        /// </summary>
        public void OnServerHandUse(int sendPlayer, int remainingSecond, int index, ServerTaskBase currentTask = null)
        {
            // No debug command is recorded here, unlike the neighbouring handlers. remainingSecond
            // is passed into the task itself, while most other tasks receive it only through the
            // debug record.
            AddTask(new ServerTaskHandUse(sendPlayer, index, remainingSecond), currentTask);
        }

        /// <summary>
        /// 手札上書き
        /// </summary>
        public void OnServerHandOverride(int sendPlayer, int remainingSecond, int baseIndex, int moveIndex, ServerTaskBase currentTask = null)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.HandOverride, sendPlayer, remainingSecond, new int[] { baseIndex, moveIndex });

            // The task receives both indexes in the same order they are logged: the base index
            // first, then the move index.
            AddTask(new ServerTaskHandOverride(sendPlayer, baseIndex, moveIndex), currentTask);
        }
        
        /// <summary>
        /// トリガー設置
        /// </summary>
        public void OnServerTriggerZoneSet(int sendPlayer, int remainingSecond, int index, ServerTaskBase currentTask = null)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.TriggerZoneSet, sendPlayer, remainingSecond, new int[] { index });

            AddTask(new ServerTaskTriggerZoneSet(sendPlayer, index), currentTask);
        }

        /// <summary>
        /// ターン終了
        /// </summary>
        public void OnServerTurnEnd(int sendPlayer, int remainingSecond, ServerTaskBase currentTask = null)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.TurnEnd, sendPlayer,  remainingSecond, new int[] { } );

            // The turn-end task is one of the few that receives remainingSecond directly. It can
            // still be inserted ahead of a running task through currentTask.
            AddTask(new ServerTaskTurnEnd(sendPlayer, remainingSecond), currentTask);
        }

        /// <summary>
        /// 演出終了
        /// </summary>
        public void OnServerDirectionEnd(int sendPlayer, int remainingSecond)
        {
        }

        /// <summary>
        /// マリガン
        /// </summary>
        public void OnServerMulligan(int sendPlayer, int remainingSecond, bool isDone)
        {
            // The bool is stored in the debug record as 1 for done and 0 otherwise, because
            // AddCommand only accepts an int array.
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.Mulligan, sendPlayer, remainingSecond, new int[] { isDone ? 1 : 0 });

            // 相手のマリガン終了
            if (sendPlayer == BattleServer.Instance.BattleInfo.OpponentPlayer.Index)
            {
                // Only the opponent's mulligan messages queue a task. One from the local player is
                // recorded for debugging and then ignored. For the opponent, isDone true maps to
                // ECallState.Done and false maps to ECallState.End.
                if (isDone)
                {
                    // Mulligan tasks always pass null and are appended rather than interrupting a
                    // running task.
                    AddTask(new ServerTaskMulligan(sendPlayer, ServerTaskMulligan.ECallState.Done), null);
                }
                else
                {
                    AddTask(new ServerTaskMulligan(sendPlayer, ServerTaskMulligan.ECallState.End), null);
                }

            }
        }

        /// <summary>
        /// 降参
        /// </summary>
        public void OnServerSurrender(int sendPlayer, int remainingSecond)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.Surrender, sendPlayer, remainingSecond, new int[] { });

            // false marks this as a voluntary surrender. The disconnect handler below creates the
            // same task with true.
            AddTask(new ServerTaskSurrender(sendPlayer, false), null);
        }

        /// <summary>
        /// カード選択
        /// </summary>
        public void OnServerCardSelect(int sendPlayer, int remainingSecond, int[] cardList, ServerTaskBase currentTask = null)
        {
            // currentTask is accepted but not used. The selected card indexes are only added to
            // the target list, and no task is queued.
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.CardSelect, sendPlayer, remainingSecond, cardList);

            // ターゲットに登録
            BattleServer.Instance.BattleInfo.OtherInfo.AddTargetList(cardList);
        }

        /// <summary>
        /// デッキ登録
        /// </summary>
        public void OnServerDeckEntry(int sendPlayer, string playerName, int agentId, int customId, int joekrLv, string deckName, int[] list, int[] goldCards)
        {
        }

        /// <summary>
        /// パラメータチェック
        /// </summary>
        public void OnParameterCheck(int commandIndex, string data)
        {
        }

        /// <summary>
        /// パラメータチェック結果
        /// </summary>
        public void OnParameterCheckResult(int result)
        {
        }

        /// <summary>
        /// 初期手札チェック
        /// </summary>
        public void OnCheckFirstSeed(int firstSeed)
        {
        }

        /// <summary>
        /// マリガン回数チェック
        /// </summary>
        public void OnCheckMulliganNum(int firstSeed)
        {
        }

        /// <summary>
        /// バトル途中終了
        /// </summary>
        public void OnDisConnectionResult(int sendPlayer, int disConnectionPlayer, int remainingSecond)
        {
            // The disconnect is recorded under the Surrender command with 0 as remaining seconds,
            // not the remainingSecond parameter, and with no arguments.
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.Surrender, sendPlayer, 0, new int[] { });

            // ConnectionCheck is marked as disconnected before the forced surrender is queued.
            BattleServer.Instance.ConnectionCheck.SetDisconnect();

            // The surrender targets disConnectionPlayer, not the sender, and passes true. It is
            // placed through AddTaskInterruptFront against the manager's TopTask. If TopTask
            // returns null, AddTask appends it instead.
            AddTask(new ServerTaskSurrender(disConnectionPlayer, true), BattleServer.Instance.TaskManager.TopTask());

            // CurrentTaskClear runs after the surrender has been placed. Clearing first would
            // change what TopTask returned above.
            BattleServer.Instance.TaskManager.CurrentTaskClear();
        }

        /// <summary>
        /// デバッグ用、ユニット登場
        /// </summary>
        public void OnDebugUnitSummons(int remainingSecond, int playerIndex, int cardId, int lv, bool isGold, bool isFoil, bool isToken)
        {
            // Bools are recorded as 1 or 0, but isToken is not part of the recorded arguments.
            // Only cardId, lv, gold and foil are logged.
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugUnitSummons, playerIndex, remainingSecond, new int[] { cardId, lv, isGold ? 1 : 0, isFoil ? 1 : 0 });

            ServerPlayerInfo player = BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex);
            // A foil card is addressed by adding CardID.FOIL_IDENTIFIER to the numeric card id. A
            // non-foil card uses cardId unchanged, cast to uint.
            CardID id = new CardID((uint)cardId + (isFoil ? CardID.FOIL_IDENTIFIER : 0), false);

            // The card is created with index 0 and is not added to the hand. It is flagged as
            // summoned and passed straight to the summon task.
            ServerCardInfo card = BattleServer.Instance.ServerCardInfoFactory.CreateCard(player.Turn, id, 0, isGold);
            card.SetIsToken(isToken);
            card.SetLv(lv);
            card.SetIsSummons(true);

            // Cards whose base category is EvoMonster enter with Evolution timing. All other
            // categories use Summon, so the same debug command works for both kinds.
            Ability.Ability_Timing timing = (card.BaseCardInfo.Category == Alralin.Modules.StaticData.Types.CardCategory.EvoMonster) ? Ability.Ability_Timing.Evolution : Ability.Ability_Timing.Summon;

            // This summon task is built from the card object rather than a card index. It is
            // appended directly on BattleServer.Instance.TaskManager, bypassing the AddTask
            // helper, so it never interrupts a running task.
            BattleServer.Instance.TaskManager.AddTask(new ServerTaskUnitSummons(player.Index, card, timing, false));
        }

        /// <summary>
        /// デバッグ用、カード追加
        /// </summary>
        public void OnDebugAddCard(int remainingSecond, int playerIndex, int cardId, int lv, bool isGold, bool isFoil, bool isToken)
        {
            // Same foil id construction as the debug summon: FOIL_IDENTIFIER is added to the id
            // when isFoil is true.
            CardID id = new CardID((uint)cardId + (isFoil ? CardID.FOIL_IDENTIFIER : 0), false);

            ServerPlayerInfo player = BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex);

            // The new card takes the hand's current Index as its index, and the hand index is then
            // advanced by one. For example, with HandInfo.Index at 5, the card is created with 5
            // and the index becomes 6.
            ServerCardInfo card = player.AddCard(BattleServer.Instance.ServerCardInfoFactory.CreateCard(player.Turn, id, player.HandInfo.Index, isGold), false);
            player.HandInfo.SetIndex(player.HandInfo.Index + 1);

            // AddCard can return null. Token flag, level and the debug record are applied only
            // when a card came back.
            if (card != null)
            {
                card.SetIsToken(isToken);
                card.SetLv(lv);

                SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugAddCard, playerIndex, remainingSecond, new int[] { cardId, lv, isGold ? 1 : 0, isFoil ? 1 : 0 });
            }
            else
            {
                // When no card was added, the handler ends here without queueing
                // ServerTaskToBattleMain.
                return;
            }

            // Most debug handlers finish by appending ServerTaskToBattleMain after changing state
            // directly.
            BattleServer.Instance.TaskManager.AddTask(new ServerTaskToBattleMain());
        }

        /// <summary>
        /// デバッグ用、トリガー設置
        /// </summary>
        public void OnDebugTriggerSet(int remainingSecond, int playerIndex, int cardId, int lv, bool isGold, bool isFoil, bool isToken)
        {
            // Same foil id construction as the other debug card handlers.
            CardID id = new CardID((uint)cardId + (isFoil ? CardID.FOIL_IDENTIFIER : 0), false);

            ServerPlayerInfo player = BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex);

            // The trigger card also takes the next hand index, and the hand index is advanced by
            // one, although the card is not added to the hand here.
            ServerCardInfo card = BattleServer.Instance.ServerCardInfoFactory.CreateCard(player.Turn, id, player.HandInfo.Index, isGold);
            player.HandInfo.SetIndex(player.HandInfo.Index + 1);

            card.SetIsToken(isToken);

            card.SetLv(lv);
            // The card is flagged as set in the trigger zone before it is handed to
            // ServerTaskTriggerZoneSet as an object.
            card.SetIsTriggerZoneSet(true);

            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugAddTrigger, playerIndex, remainingSecond, new int[] { cardId, lv, isGold ? 1 : 0, isFoil ? 1 : 0 });

            // The task is appended directly on the shared task manager, so it runs after tasks
            // already queued.
            BattleServer.Instance.TaskManager.AddTask(new ServerTaskTriggerZoneSet(player.Index, card));
        }

        /// <summary>
        /// デバッグ用、ユニット休息フラグ変更
        /// </summary>
        public void OnDebugUnitActivate(int remainingSecond, int playerIndex, int listIndex, bool isActivate)
        {
            ServerPlayerInfo player = BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex);

            // Units are looked up by list position on the field. A missing unit yields null and
            // skips both the change and the debug record.
            ServerUnitInfo unit = player.FieldInfo.GetUnitForListIndex(listIndex);
            if (unit != null)
            {
                // The debug record is written only after the flag has been changed. When the unit
                // is missing, nothing is logged but ServerTaskToBattleMain is still queued.
                unit.SetActivate(isActivate);

                SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugUnitActivate, playerIndex, remainingSecond, new int[] { listIndex, isActivate ? 1 : 0 });
            }

            // Queued whether or not a unit was found at listIndex.
            BattleServer.Instance.TaskManager.AddTask(new ServerTaskToBattleMain());
        }

        /// <summary>
        /// デバッグ用、ユニットの攻撃可能フラグ変更
        /// </summary>
        public void OnDebugUnitAttack(int remainingSecond, int playerIndex, int listIndex, bool isAttack)
        {
            ServerPlayerInfo player = BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex);

            ServerUnitInfo unit = player.FieldInfo.GetUnitForListIndex(listIndex);
            if (unit != null)
            {
                // Along with the attack flag, the summons buzz flag is always cleared, whichever
                // value isAttack has.
                unit.SetIsAttack(isAttack);
                // Clearing this flag happens even when isAttack is false.
                unit.SetIsSummonsBuzz(false);

                SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugUnitAttack, playerIndex, remainingSecond, new int[] { listIndex, isAttack ? 1 : 0 });
            }

            BattleServer.Instance.TaskManager.AddTask(new ServerTaskToBattleMain());
        }

        /// <summary>
        /// デバッグ用、ユニットのBP変更
        /// </summary>
        public void OnDebugUnitBpChange(int remainingSecond, int playerIndex, int listIndex, int value)
        {
            ServerPlayerInfo player = BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex);

            ServerUnitInfo unit = player.FieldInfo.GetUnitForListIndex(listIndex);
            if (unit != null)
            {
                // The new BP is the current BP plus value, but never below 1000. For example, BP
                // 3000 with value -2500 gives Max(1000, 500) = 1000, while value 500 gives 3500.
                int  bp = unit.Bp;
                // Mathf.Max clamps the result from below only. There is no upper bound, and int
                // overflow of bp + value is not checked.
                int changeBp = Mathf.Max(1000, bp + value);

                unit.SetBp(changeBp);

                SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugUnitBpChange, playerIndex, remainingSecond, new int[] { listIndex, value });
            }

            BattleServer.Instance.TaskManager.AddTask(new ServerTaskToBattleMain());
        }
        
        /// <summary>
        /// デバッグ用、ユニットの基本BP変更
        /// </summary>
        public void OnDebugUnitBaseBpChange(int remainingSecond, int playerIndex, int listIndex, int value)
        {
            ServerPlayerInfo player = BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex);

            ServerUnitInfo unit = player.FieldInfo.GetUnitForListIndex(listIndex);
            if (unit != null)
            {
                // Unlike the clamped change above, this skips the change entirely when Bp + value
                // would fall below 1000. For example, Bp 2000 with value -1500 gives 500, so the
                // base BP is left unchanged. The debug command is still recorded.
                if (unit.Bp + value >= 1000)
                {
                    // The value is negated before DownBaseBp, so a positive value passes a
                    // negative amount. For example, value 300 calls DownBaseBp(-300).
                    unit.DownBaseBp(-value);
                }

                SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugUnitBaseBpChange, playerIndex, remainingSecond, new int[] { listIndex, value });
            }

            BattleServer.Instance.TaskManager.AddTask(new ServerTaskToBattleMain());
        }

        /// <summary>
        /// デバッグ用、ジョーカーを召喚
        /// </summary>
        public void OnDebugAddJoker(int remainingSecond, int playerIndex)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugAddJoker, playerIndex, remainingSecond, new int[] { });

            // JokerDraw is called directly on the player, with no further checks here.
            BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex).JokerDraw();

            BattleServer.Instance.TaskManager.AddTask(new ServerTaskToBattleMain());
        }

        /// <summary>
        /// デバッグ用、ジョーカーのID変更
        /// </summary>
        public void OnDebugJokerId(int remainingSecond, int playerIndex, int value)
        {
            ServerPlayerInfo player = BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex);
            ServerJokerInfo joker = player.JokerInfo;
            // The value goes to AddJokerId and is recorded as given. The handler does not itself
            // check the resulting id.
            joker.AddJokerId(value);

            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugJokerId, playerIndex, remainingSecond, new int[] { value });

            BattleServer.Instance.TaskManager.AddTask(new ServerTaskToBattleMain());
        }

        /// <summary>
        /// デバッグ用、ジョーカーのカスタムID変更
        /// </summary>
        public void OnDebugJokerCustomId(int remainingSecond, int playerIndex, int value)
        {
            ServerPlayerInfo player = BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex);
            ServerJokerInfo joker = player.JokerInfo;
            // Same pattern as the joker id change, applied through AddCustomId.
            joker.AddCustomId(value);

            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugJokerCustomId, playerIndex, remainingSecond, new int[] { value });

            BattleServer.Instance.TaskManager.AddTask(new ServerTaskToBattleMain());
        }

        /// <summary>
        /// デバッグ用、手札ドロー
        /// </summary>
        public void OnDebugHandDraw(int remainingSecond, int playerIndex, int num)
        {
            // The draw count num is not included in the recorded arguments. The debug record
            // carries an empty array.
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugHandDraw, playerIndex, remainingSecond, new int[] { });

            // DrawCard receives num as given, with no range check here.
            BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex).DrawCard(num);

            BattleServer.Instance.TaskManager.AddTask(new ServerTaskToBattleMain());
        }

        /// <summary>
        /// デバッグ用、手札全て破壊
        /// </summary>
        public void OnDebugHandClear(int remainingSecond, int playerIndex)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugHandClear, playerIndex, remainingSecond, new int[] { });

            // HandZoneBreakAll is applied to the chosen player only. The other player's hand is
            // untouched.
            BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex).HandZoneBreakAll();

            BattleServer.Instance.TaskManager.AddTask(new ServerTaskToBattleMain());
        }

        /// <summary>
        /// デバッグ用、ユニット全て破壊
        /// </summary>
        public void OnDebugUnitClear(int remainingSecond, int playerIndex)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugUnitClear, playerIndex, remainingSecond, new int[] { });

            BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex).UnitBreakAll();

            BattleServer.Instance.TaskManager.AddTask(new ServerTaskToBattleMain());
        }

        /// <summary>
        /// デバッグ用、トリガー全て破壊
        /// </summary>
        public void OnDebugTriggerZoneClear(int remainingSecond, int playerIndex)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugTriggerZoneClear, playerIndex, remainingSecond, new int[] { });

            BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex).TriggerZoneBreakAll();

            BattleServer.Instance.TaskManager.AddTask(new ServerTaskToBattleMain());
        }

        /// <summary>
        /// デバッグ用、CP最大
        /// </summary>
        public void OnDebugCpMax(int remainingSecond, int playerIndex)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugCpMax, playerIndex, remainingSecond, new int[] { });

            // HealCP is called with a fixed 12 rather than a computed amount.
            BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex).HealCP(12);

            BattleServer.Instance.TaskManager.AddTask(new ServerTaskToBattleMain());
        }

        /// <summary>
        /// デバッグ用、CP０
        /// </summary>
        public void OnDebugCpZero(int remainingSecond, int playerIndex)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugCpZero, playerIndex, remainingSecond, new int[] { });

            ServerPlayerInfo player = BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex);

            // The player's current Cp is read and spent in full. For example, with Cp 5 this calls
            // UseCP(5).
            player.UseCP(player.Cp);

            BattleServer.Instance.TaskManager.AddTask(new ServerTaskToBattleMain());
        }

        /// <summary>
        /// デバッグ用、LPを最大回復
        /// </summary>
        public void OnDebugLPMax(int remainingSecond, int playerIndex)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugLPMax, playerIndex, remainingSecond, new int[] { });

            // SetLp assigns the fixed value 7 directly rather than healing by an amount.
            BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex).SetLp(7);

            BattleServer.Instance.TaskManager.AddTask(new ServerTaskToBattleMain());
        }

        /// <summary>
        /// デバッグ用、LP減少
        /// </summary>
        public void OnDebugLpDamage(int remainingSecond, int playerIndex)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugLpDamage, playerIndex, remainingSecond, new int[] { });

            // Exactly one point of damage is applied per command.
            BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex).Damage(1);
            // LifeReflect is called right after Damage, before ServerTaskToBattleMain is queued.
            BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex).LifeReflect();
            BattleServer.Instance.TaskManager.AddTask(new ServerTaskToBattleMain());
        }

        /// <summary>
        /// デバッグ用、ジョーカーゲージ最大
        /// </summary>
        public void OnDebugJokerMax(int remainingSecond, int playerIndex)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugJokerMax, playerIndex, remainingSecond, new int[] { });

            ServerPlayerInfo player = BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex);
            // DebugDrawReset runs before the power is set, both here and in the zero handler
            // below.
            player.JokerInfo.DebugDrawReset();
            player.JokerInfo.SetJokerPower(player.JokerInfo.JokerPowerMax);

            BattleServer.Instance.TaskManager.AddTask(new ServerTaskToBattleMain());
        }

        /// <summary>
        /// デバッグ用、ジョーカーゲージ０
        /// </summary>
        public void OnDebugJokerZero(int remainingSecond, int playerIndex)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugJokerZero, playerIndex, remainingSecond, new int[] { });

            ServerPlayerInfo player = BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex);
            player.JokerInfo.DebugDrawReset();
            // Same order as the max handler: DebugDrawReset first, then the power is set to 0.
            player.JokerInfo.SetJokerPower(0);

            BattleServer.Instance.TaskManager.AddTask(new ServerTaskToBattleMain());
        }

        /// <summary>
        /// デバッグ用、ジョーカーLv変更
        /// </summary>
        public void OnDebugJokerLv(int remainingSecond, int playerIndex, int lv)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugJokerLv, playerIndex, remainingSecond, new int[] { lv });


            // The level is passed through as given. Range handling is left to DebugChangeJokerLv.
            BattleServer.Instance.BattleInfo.PlayerInfo(playerIndex).JokerInfo.DebugChangeJokerLv(lv);

            BattleServer.Instance.TaskManager.AddTask(new ServerTaskToBattleMain());
        }

        /// <summary>
        /// 時間ロック
        /// </summary>
        public void OnDebugTimerLock(int remainingSecond, int playerIndex)
        {
            SingletonMonoBehaviour<Dbg.BattleDebug>.Instance.AddCommand(Dbg.CommandDefine.ECommand.DebugTimerStop, playerIndex, remainingSecond, new int[] { });

            // Toggles the lock by passing the negation of UITurnEndChecker's current TimerLock.
            // Two calls in a row restore the original state. Unlike the other debug handlers, no
            // ServerTaskToBattleMain is queued.
            SingletonMonoBehaviour<UITurnEndChecker>.Instance.DebugTimerLock(!SingletonMonoBehaviour<UITurnEndChecker>.Instance.TimerLock);
        }
    }
}
