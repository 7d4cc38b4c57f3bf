/*
 * Implements both IEventSender and IEventSenderDebug. The constructor, PlayerId and the OnError
 * event behave normally, while every game-action, handshake and debug method throws
 * NotImplementedException as soon as it is called. Code that receives this object through either
 * interface can hold it and set PlayerId, but any command sent through it fails at the call site.
 * Argument order is not uniform: remainingSecond comes first in the unit, intercept and
 * trigger-zone calls, and last in the hand, mulligan, card-select, disconnection and debug calls.
 */
using System;

namespace Alralin.Modules.Game.Network
{
    public class MockEventSender : IEventSender, IEventSenderDebug
    {
        #region Public Fields

        /// <summary>
        /// Handlers receive EventSenderException arguments, which expose both a readable message
        /// and the inner exception.
        /// </summary>
        public event EventHandler<EventSenderException> OnError;

        #endregion

        #region Public Methods

        public MockEventSender()
        {

        }

        #endregion

        #region IEventSender

        /// <summary>
        /// Calling it throws like the command methods below, so teardown code that reaches it
        /// through IEventSender fails here.
        /// </summary>
        public void CleanUpEvents()
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// A plain auto-property with no validation; apart from OnError handlers, it is the only
        /// state an instance holds.
        /// </summary>
        public int PlayerId { get; set; }

        #endregion

        #region IEventSender Methods

        /// <summary>
        /// remainingSecond leads here and in the other unit methods, unlike the hand methods
        /// further down, which take it last.
        /// </summary>
        public void UnitDrive(int remainingSecond, int cardIndex)
        {
            throw new NotImplementedException();
        }

        public void UnitAttack(int remainingSecond, int unitIndex)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Takes a card index and then a unit index, both after remainingSecond; swapping the two
        /// ints would still compile.
        /// </summary>
        public void UnitEvolve(int remainingSecond, int cardIndex, int unitIndex)
        {
            throw new NotImplementedException();
        }

        public void UnitBlock(int remainingSecond, int unitIndex)
        {
            throw new NotImplementedException();
        }

        public void UnitEvacuation(int remainingSecond, int unitIndex)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Takes an array of unit indexes rather than a single one. The method throws before
        /// reading the array, so a null array behaves the same as any other.
        /// </summary>
        public void UnitTarget(int remainingSecond, int[] unitIndexes)
        {
            throw new NotImplementedException();
        }

        public void InterceptIsUse(int remainingSecond, int index)
        {
            throw new NotImplementedException();
        }

        public void AutoAttack(int remainingSecond)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// From here the hand methods put remainingSecond last, e.g. HandOverride(baseIndex,
        /// moveIndex, remainingSecond).
        /// </summary>
        public void HandUse(int index, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void HandDiscard(int index, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void HandOverride(int baseIndex, int moveIndex, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void TriggerZoneSet(int remainingSecond, int index)
        {
            throw new NotImplementedException();
        }

        public void TurnEnd(int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void DirectionEnd(int remainingSecond)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// isDone comes before remainingSecond; no other non-debug method in this class takes a
        /// bool.
        /// </summary>
        public void Mulligan(bool isDone, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void Surrender(int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void CardSelect(int[] indexes, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// DeckEntry and DeckEntrySingleMode share one seven-argument signature, so only the method
        /// name tells the two calls apart.
        /// </summary>
        public void DeckEntry(string playerName, int agentId, int customId, int jokerLv, string deckName, int[] deck, int[] goldCards)
        {
            throw new NotImplementedException();
        }

        public void DeckEntrySingleMode(string playerName, int agentId, int customId, int jokerLv, string deckName, int[] deck, int[] goldCards)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// FreezeTime, UnFreezeTime and UnFreezeResponse take no arguments and throw like the rest.
        /// </summary>
        public void FreezeTime()
        {
            throw new NotImplementedException();
        }

        public void UnFreezeTime()
        {
            throw new NotImplementedException();
        }

        public void UnFreezeResponse()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The check methods pass single values or a command index with a string, and none of them
        /// takes remainingSecond.
        /// </summary>
        public void CheckFirstSeed(int firstSeed)
        {
            throw new NotImplementedException();
        }

        public void CheckMulliganNum(int num)
        {
            throw new NotImplementedException();
        }

        public void ParameterCheck(int commandIndex, string data)
        {
            throw new NotImplementedException();
        }

        public void ParameterCheckResult(int result)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The disconnected player's value comes first and remainingSecond last, the same order the
        /// hand methods use.
        /// </summary>
        public void DisConnectionResult(int disConnectionPlayer, int remainingSecond)
        {
            throw new NotImplementedException();
        }



        #endregion

        #region IEventSenderDebug

        /// <summary>
        /// Every debug method takes playerIndex first and remainingSecond last. DebugUnitSummons,
        /// DebugAddCard and DebugTriggerSet share the same cardId, lv and three bool flags in
        /// between.
        /// </summary>
        public void DebugUnitSummons(int playerIndex, int cardId, int lv, bool isGold, bool isFoil, bool isToken, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void DebugAddCard(int playerIndex, int cardId, int lv, bool isGold, bool isFoil, bool isToken, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void DebugUnitActivate(int playerIndex, int listIndex, bool isActivate, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void DebugUnitAttack(int playerIndex, int listIndex, bool isAttack, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// DebugUnitBpChange and DebugUnitBaseBpChange share one signature, so only the name
        /// distinguishes them at the call site.
        /// </summary>
        public void DebugUnitBpChange(int playerIndex, int listIndex, int value, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void DebugUnitBaseBpChange(int playerIndex, int listIndex, int value, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void DebugAddJoker(int playerIndex, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void DebugJokerId(int playerIndex, int value, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void DebugJokerCustomId(int playerIndex, int value, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// num sits between playerIndex and remainingSecond; it is the only count argument among
        /// the debug methods.
        /// </summary>
        public void DebugHandDraw(int playerIndex, int num, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void DebugHandClear(int playerIndex, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void DebugUnitClear(int playerIndex, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void DebugTriggerSet(int playerIndex, int cardId, int lv, bool isGold, bool isFoil, bool isToken, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void DebugTriggerZoneClear(int playerIndex, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void DebugCpMax(int playerIndex, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void DebugCpZero(int playerIndex, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void DebugLPMax(int playerIndex, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void DebugLpDamage(int playerIndex, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void DebugJokerMax(int playerIndex, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void DebugJokerZero(int playerIndex, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        public void DebugTimerLock(int playerIndex, int remainingSecond)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
