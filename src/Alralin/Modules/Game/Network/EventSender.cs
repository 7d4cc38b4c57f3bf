/*
 * Contract for emitting in-match actions and checks. Each action and debug method here has a
 * similarly named member in GameEventOps, such as FreezeTime for Freeze and ParameterCheck for
 * CheckParameter. Debug calls come in through the inherited IEventSenderDebug.
 */
using Newtonsoft.Json.Linq;

namespace Alralin.Modules.Game.Network
{
    /// <summary>
    /// Because IEventSender inherits IEventSenderDebug, any implementer must also supply every
    /// debug method.
    /// </summary>
    public interface IEventSender : IEventSenderDebug
    {
        void CleanUpEvents();

        int PlayerId { get; set; }

        /// <summary>
        /// Unit calls put remainingSecond first, then the card or unit index; UnitEvolve takes both
        /// a card index and a unit index, and UnitTarget takes an array of unit indexes.
        /// </summary>
        void UnitDrive(int remainingSecond, int cardIndex);
        void UnitAttack(int remainingSecond, int unitIndex);
        void UnitEvolve(int remainingSecond, int cardIndex, int unitIndex);
        void UnitBlock(int remainingSecond, int unitIndex);
        void UnitEvacuation(int remainingSecond, int unitIndex);
        void UnitTarget(int remainingSecond, int[] unitIndexes);
        void InterceptIsUse(int remainingSecond, int index);
        void AutoAttack(int remainingSecond);
        /// <summary>
        /// Hand calls put remainingSecond last, the reverse of the unit calls; since every
        /// parameter is an int, swapped arguments still compile.
        /// </summary>
        void HandUse(int index, int remainingSecond);
        void HandDiscard(int index, int remainingSecond);
        void HandOverride(int baseIndex, int moveIndex, int remainingSecond);
        void TriggerZoneSet(int remainingSecond, int index);
        void TurnEnd(int remainingSecond);
        void DirectionEnd(int remainingSecond);
        /// <summary>
        /// Mulligan and CardSelect also put remainingSecond last.
        /// </summary>
        void Mulligan(bool isDone, int remainingSecond);
        void Surrender(int remainingSecond);
        void CardSelect(int[] indexes, int remainingSecond);
        /// <summary>
        /// Both deck entry calls share one parameter list and take no remainingSecond; GameEventOps
        /// gives them separate codes.
        /// </summary>
        void DeckEntry(string playerName, int agentId, int customId, int jokerLv, string deckName, int[] deck, int[] goldCards);
        void DeckEntrySingleMode(string playerName, int agentId, int customId, int jokerLv, string deckName, int[] deck, int[] goldCards);
        void FreezeTime();
        void UnFreezeTime();
        void UnFreezeResponse();
        /// <summary>
        /// The check calls take raw values (a seed, a count, a command index with a string, a
        /// result code) and no remainingSecond.
        /// </summary>
        void CheckFirstSeed(int firstSeed);
        void CheckMulliganNum(int num);
        void ParameterCheck(int commandIndex, string data);
        void ParameterCheckResult(int result);
        void DisConnectionResult(int disConnectionPlayer, int remainingSecond);
    }

    /// <summary>
    /// Every debug call names playerIndex first and remainingSecond last.
    /// </summary>
    public interface IEventSenderDebug
    {
        /// <summary>
        /// Summon, add-card and trigger-set share one shape: card id, lv, then gold, foil and token
        /// flags.
        /// </summary>
        void DebugUnitSummons(int playerIndex, int cardId, int lv, bool isGold, bool isFoil, bool isToken, int remainingSecond);
        void DebugAddCard(int playerIndex, int cardId, int lv, bool isGold, bool isFoil, bool isToken, int remainingSecond);
        void DebugUnitActivate(int playerIndex, int listIndex, bool isActivate, int remainingSecond);
        void DebugUnitAttack(int playerIndex, int listIndex, bool isAttack, int remainingSecond);
        void DebugUnitBpChange(int playerIndex, int listIndex, int value, int remainingSecond);
        void DebugUnitBaseBpChange(int playerIndex, int listIndex, int value, int remainingSecond);
        void DebugAddJoker(int playerIndex, int remainingSecond);
        void DebugJokerId(int playerIndex, int value, int remainingSecond);
        void DebugJokerCustomId(int playerIndex, int value, int remainingSecond);
        void DebugHandDraw(int playerIndex, int num, int remainingSecond);
        void DebugHandClear(int playerIndex, int remainingSecond);
        void DebugUnitClear(int playerIndex, int remainingSecond);
        void DebugTriggerSet(int playerIndex, int cardId, int lv, bool isGold, bool isFoil, bool isToken, int remainingSecond);
        void DebugTriggerZoneClear(int playerIndex, int remainingSecond);
        void DebugCpMax(int playerIndex, int remainingSecond);
        void DebugCpZero(int playerIndex, int remainingSecond);
        void DebugLPMax(int playerIndex, int remainingSecond);
        void DebugLpDamage(int playerIndex, int remainingSecond);
        void DebugJokerMax(int playerIndex, int remainingSecond);
        void DebugJokerZero(int playerIndex, int remainingSecond);
        void DebugTimerLock(int playerIndex, int remainingSecond);
    }
}
