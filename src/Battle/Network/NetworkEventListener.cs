/*
 * Implements IEventListener as a pass-through for battle network events. Each OnServer, OnCheck,
 * OnParameter, OnDisConnectionResult and OnDebug method passes its arguments, unchanged and in the
 * same order, to the method of the same name on BattleServer.Instance.Listener. All handling and
 * state for these events live in that listener. The server singleton is looked up on every call,
 * so it must exist before any event arrives. CleanUpEvents and MessageReceived do nothing.
 * Separately, the class exposes an unfreeze UnityEvent, which OnUnFreezeTime raises.
 */
using System.Collections.Generic;
using Battle.Server;
using Alralin.Modules.Game.Network;
using Alralin.Modules.Replay.Data;
using UnityEngine;
using UnityEngine.Events;

namespace Battle.Network
{
    /// <summary>
    /// request時に送られる先。
    /// サーバー受ける時間
    /// </summary>
    public class NetworkEventListener : IEventListener
    {
        /// <summary>
        /// 全プレイヤーがそろったら発火
        /// </summary>
        public UnityEvent onUnFreezeTime = new UnityEvent();
        /// <summary>
        /// リプレイ用
        /// </summary>
        public List<ReplayHistory> History { get; private set; }

        private void Start()
        {
        }

        /// <summary>
        /// フリーズが取れる条件を満たした時に実行される
        /// </summary>
        private void OnUnFreezeTime()
        {
            // Invoke runs every listener added to onUnFreezeTime. The event is built in its field
            // initializer, so it is not null here even before any listener is added.
            onUnFreezeTime.Invoke();
        }

        #region EventReceived
        /// <summary>
        /// Player action forwards take the sending player and the remaining seconds first, then the
        /// action's own indexes. The argument order must match the target, because most parameters
        /// are ints and a swap would still compile.
        /// </summary>
        public void OnServerUnitDrive(int sendPlayer, int remainingSecond, int cardIndex)
        {
            BattleServer.Instance.Listener.OnServerUnitDrive(sendPlayer, remainingSecond, cardIndex);
        }

        /// <summary>
        /// cardIndex comes before unitIndex; both are ints, so only their position tells them
        /// apart.
        /// </summary>
        public void OnServerUnitEvolve(int sendPlayer, int remainingSecond, int cardIndex, int unitIndex)
        {
            BattleServer.Instance.Listener.OnServerUnitEvolve(sendPlayer, remainingSecond, cardIndex, unitIndex);
        }

        public void OnServerUnitAttack(int sendPlayer, int remainingSecond, int unitIndex)
        {
            BattleServer.Instance.Listener.OnServerUnitAttack(sendPlayer, remainingSecond, unitIndex);
        }

        public void OnServerUnitBlock(int sendPlayer, int remainingSecond, int unitIndex)
        {
            BattleServer.Instance.Listener.OnServerUnitBlock(sendPlayer, remainingSecond, unitIndex);
        }

        public void OnServerUnitEvacuation(int sendPlayer, int remainingSecond, int unitIndex)
        {
            BattleServer.Instance.Listener.OnServerUnitEvacuation(sendPlayer, remainingSecond, unitIndex);
        }

        /// <summary>
        /// The unitIndexes array itself is passed on, not a copy, so the server listener reads the
        /// same array the caller built and any change it makes is visible to the caller.
        /// </summary>
        public void OnServerUnitTarget(int sendPlayer, int remainingSecond, int[] unitIndexes)
        {
            BattleServer.Instance.Listener.OnServerUnitTarget(sendPlayer, remainingSecond, unitIndexes);
        }

        public void OnServerInterceptIsUse(int sendPlayer, int remainingSecond, int index)
        {
            BattleServer.Instance.Listener.OnServerInterceptIsUse(sendPlayer, remainingSecond, index);
        }

        public void OnServerHandDiscard(int sendPlayer, int remainingSecond, int index)
        {
            BattleServer.Instance.Listener.OnServerHandDiscard(sendPlayer, remainingSecond, index);
        }

        public void OnServerHandUse(int sendPlayer, int remainingSecond, int index)
        {
            BattleServer.Instance.Listener.OnServerHandUse(sendPlayer, remainingSecond, index);
        }

        /// <summary>
        /// baseIndex comes before moveIndex, matching the order of the target method's parameters.
        /// </summary>
        public void OnServerHandOverride(int sendPlayer, int remainingSecond, int baseIndex, int moveIndex)
        {
            BattleServer.Instance.Listener.OnServerHandOverride(sendPlayer, remainingSecond, baseIndex, moveIndex);
        }

        public void OnServerTriggerZoneSet(int sendPlayer, int remainingSecond, int index)
        {
            BattleServer.Instance.Listener.OnServerTriggerZoneSet(sendPlayer, remainingSecond, index);
        }

        /// <summary>
        /// Turn end and direction end carry no index, only the sender and the remaining seconds.
        /// </summary>
        public void OnServerTurnEnd(int sendPlayer, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnServerTurnEnd(sendPlayer, remainingSecond);
        }

        public void OnServerDirectionEnd(int sendPlayer, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnServerDirectionEnd(sendPlayer, remainingSecond);
        }

        /// <summary>
        /// isDone is passed through as given; nothing here checks it.
        /// </summary>
        public void OnServerMulligan(int sendPlayer, int remainingSecond, bool isDone)
        {
            BattleServer.Instance.Listener.OnServerMulligan(sendPlayer, remainingSecond, isDone);
        }

        public void OnServerSurrender(int sendPlayer, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnServerSurrender(sendPlayer, remainingSecond);
        }

        /// <summary>
        /// cardList is passed on as the same array instance the caller supplied.
        /// </summary>
        public void OnServerCardSelect(int sendPlayer, int remainingSecond, int[] cardList)
        {
            BattleServer.Instance.Listener.OnServerCardSelect(sendPlayer, remainingSecond, cardList);
        }

        public void OnServerAutoAttack(int sendPlayer, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnServerAutoAttack(sendPlayer, remainingSecond);
        }

        /// <summary>
        /// Eight arguments, including two strings and two int arrays. playerName and deckName are
        /// both strings, and agentId, customId and jokerLv are all ints, so reordering any of them
        /// would compile without warning.
        /// </summary>
        public void OnServerDeckEntry(int sendPlayer, string playerName, int agentId, int customId, int jokerLv, string deckName, int[] list, int[] goldCards)
        {
            BattleServer.Instance.Listener.OnServerDeckEntry(sendPlayer, playerName, agentId, customId, jokerLv, deckName, list, goldCards);
        }

        /// <summary>
        /// The seed and mulligan checks carry a single int and no sender or remaining seconds.
        /// </summary>
        public void OnCheckFirstSeed(int firstSeed)
        {
            BattleServer.Instance.Listener.OnCheckFirstSeed(firstSeed);
        }

        public void OnCheckMulliganNum(int firstSeed)
        {
            BattleServer.Instance.Listener.OnCheckMulliganNum(firstSeed);
        }

        /// <summary>
        /// commandIndex and the data string go through untouched; the matching result below is a
        /// single int.
        /// </summary>
        public void OnParameterCheck(int commandIndex, string data)
        {
            BattleServer.Instance.Listener.OnParameterCheck(commandIndex, data);
        }

        public void OnParameterCheckResult(int result)
        {
            BattleServer.Instance.Listener.OnParameterCheckResult(result);
        }

        /// <summary>
        /// sendPlayer and disConnectionPlayer are two separate players and both ints, so they must
        /// stay in this order.
        /// </summary>
        public void OnDisConnectionResult(int sendPlayer, int disConnectionPlayer, int remainingSecond)
        {
            BattleServer.Instance.Listener.OnDisConnectionResult(sendPlayer, disConnectionPlayer, remainingSecond);
        }

        /// <summary>
        /// Debug commands put remainingSecond first and playerIndex second, and they have no
        /// sendPlayer. The three card commands share one signature, whose flags isGold, isFoil and
        /// isToken are passed in that order.
        /// </summary>
        public void OnDebugUnitSummons(int remainingSecond, int playerIndex, int cardId, int lv, bool isGold, bool isFoil, bool isToken)
        {
            BattleServer.Instance.Listener.OnDebugUnitSummons(remainingSecond, playerIndex, cardId, lv, isGold, isFoil, isToken);
        }

        public void OnDebugAddCard(int remainingSecond, int playerIndex, int cardId, int lv, bool isGold, bool isFoil, bool isToken)
        {
            BattleServer.Instance.Listener.OnDebugAddCard(remainingSecond, playerIndex, cardId, lv, isGold, isFoil, isToken);
        }

        public void OnDebugTriggerSet(int remainingSecond, int playerIndex, int cardId, int lv, bool isGold, bool isFoil, bool isToken)
        {
            BattleServer.Instance.Listener.OnDebugTriggerSet(remainingSecond, playerIndex, cardId, lv, isGold, isFoil, isToken);
        }

        /// <summary>
        /// listIndex selects the unit, and the bool flag follows it, as in the attack command
        /// below.
        /// </summary>
        public void OnDebugUnitActivate(int remainingSecond, int playerIndex, int listIndex, bool isActivate)
        {
            BattleServer.Instance.Listener.OnDebugUnitActivate(remainingSecond, playerIndex, listIndex, isActivate);
        }

        public void OnDebugUnitAttack(int remainingSecond, int playerIndex, int listIndex, bool isAttack)
        {
            BattleServer.Instance.Listener.OnDebugUnitAttack(remainingSecond, playerIndex, listIndex, isAttack);
        }

        /// <summary>
        /// BP and base BP changes have the same signature but go to different target methods, so a
        /// call routed to the wrong one would compile unnoticed.
        /// </summary>
        public void OnDebugUnitBpChange(int remainingSecond, int playerIndex, int listIndex, int value)
        {
            BattleServer.Instance.Listener.OnDebugUnitBpChange(remainingSecond, playerIndex, listIndex, value);
        }

        public void OnDebugUnitBaseBpChange(int remainingSecond, int playerIndex, int listIndex, int value)
        {
            BattleServer.Instance.Listener.OnDebugUnitBaseBpChange(remainingSecond, playerIndex, listIndex, value);
        }

        public void OnDebugAddJoker(int remainingSecond, int playerIndex)
        {
            BattleServer.Instance.Listener.OnDebugAddJoker(remainingSecond, playerIndex);
        }

        /// <summary>
        /// The joker ID and joker custom ID commands also share a signature and differ only in
        /// which target method they reach.
        /// </summary>
        public void OnDebugJokerId(int remainingSecond, int playerIndex, int value)
        {
            BattleServer.Instance.Listener.OnDebugJokerId(remainingSecond, playerIndex, value);
        }

        public void OnDebugJokerCustomId(int remainingSecond, int playerIndex, int value)
        {
            BattleServer.Instance.Listener.OnDebugJokerCustomId(remainingSecond, playerIndex, value);
        }

        /// <summary>
        /// num is forwarded as given, with no range check here.
        /// </summary>
        public void OnDebugHandDraw(int remainingSecond, int playerIndex, int num)
        {
            BattleServer.Instance.Listener.OnDebugHandDraw(remainingSecond, playerIndex, num);
        }

        /// <summary>
        /// The remaining debug commands carry only the remaining seconds and the player index.
        /// </summary>
        public void OnDebugHandClear(int remainingSecond, int playerIndex)
        {
            BattleServer.Instance.Listener.OnDebugHandClear(remainingSecond, playerIndex);
        }

        public void OnDebugUnitClear(int remainingSecond, int playerIndex)
        {
            BattleServer.Instance.Listener.OnDebugUnitClear(remainingSecond, playerIndex);
        }

        public void OnDebugTriggerZoneClear(int remainingSecond, int playerIndex)
        {
            BattleServer.Instance.Listener.OnDebugTriggerZoneClear(remainingSecond, playerIndex);
        }

        public void OnDebugCpMax(int remainingSecond, int playerIndex)
        {
            BattleServer.Instance.Listener.OnDebugCpMax(remainingSecond, playerIndex);
        }

        public void OnDebugCpZero(int remainingSecond, int playerIndex)
        {
            BattleServer.Instance.Listener.OnDebugCpZero(remainingSecond, playerIndex);
        }

        public void OnDebugLPMax(int remainingSecond, int playerIndex)
        {
            BattleServer.Instance.Listener.OnDebugLPMax(remainingSecond, playerIndex);
        }

        public void OnDebugLpDamage(int remainingSecond, int playerIndex)
        {
            BattleServer.Instance.Listener.OnDebugLpDamage(remainingSecond, playerIndex);
        }

        public void OnDebugJokerMax(int remainingSecond, int playerIndex)
        {
            BattleServer.Instance.Listener.OnDebugJokerMax(remainingSecond, playerIndex);
        }

        public void OnDebugJokerZero(int remainingSecond, int playerIndex)
        {
            BattleServer.Instance.Listener.OnDebugJokerZero(remainingSecond, playerIndex);
        }

        public void OnDebugTimerLock(int remainingSecond, int playerIndex)
        {
            BattleServer.Instance.Listener.OnDebugTimerLock(remainingSecond, playerIndex);
        }

        /// <summary>
        /// Empty, so it removes no listeners from onUnFreezeTime.
        /// </summary>
        public void CleanUpEvents()
        {
        }

        /// <summary>
        /// A local battle sends nothing over the network, so no game message reaches this listener.
        /// </summary>
        public void MessageReceived(GameMessageReceived message)
        {
        }

        #endregion
    }
}
