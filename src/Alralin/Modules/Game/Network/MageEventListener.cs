/*
 * Receives game messages raised by the GameModule singleton, records each one in a replay log and
 * turns its JSON payload into a call on BattleServer.Instance.Listener. The constructor subscribes
 * to the singleton's MessageReceived event and stamps a time origin. The public MessageReceived
 * method pushes a message through the same path by hand, and CleanUpEvents removes the
 * subscription. Each message goes through OnMessageReceived into History, then its opcode is
 * parsed into GameEventOps and split by numeric value between IssueGameCommand and
 * IssueDebugCommand, whose switches pick one handler per opcode. Every handler parses RawData with
 * JObject.Parse, reads named fields and forwards them as typed arguments.
 */
using System;
using Battle.Server;
using Alralin.Modules.Replay.Data;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Dortario.MageSDK.Utils;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Game.Network
{
    /// <summary>
    /// Message event listener for Mage.
    /// Listen to all game events sent by the server
    /// and transmit to BattleServer/BattleClient so the client can emulate what's happened
    /// </summary>
    public class MageEventListener : IEventListener
    {
        /// <summary>
        /// Boundary between the two dispatch tables: an operation whose value is below 100 goes to
        /// the game switch, and 100 or above goes to the debug switch. Changing it moves opcodes
        /// between the two switches, and an opcode that lands in the wrong switch falls to that
        /// switch's default and is only logged.
        /// </summary>
        private const int DebugEnumLimit = 100; // Limiter to separate debug / in-game event opcodes

        /// <summary>
        /// Realtime clock reading taken at construction. Each History entry stores its arrival time
        /// as seconds since this point: built at 12.5 s, a message at 15.0 s is stored as 2.5.
        /// </summary>
        private float _timeStarted;

        /// <summary>
        /// Creates the empty replay log and the time origin before subscribing, so a message raised
        /// as soon as the subscription exists already finds both in place.
        /// </summary>
        public MageEventListener()
        {
            History = new System.Collections.Generic.List<ReplayHistory>();
            _timeStarted = Time.realtimeSinceStartup;

            // From here the singleton's event holds a reference to this instance, which keeps it
            // reachable and receiving messages until CleanUpEvents runs.
            Singleton<GameModule>.Instance.MessageReceived += OnMessageReceived;
        }

        /// <summary>
        /// History of all game messages sent by the server.
        /// This will be used as a replay log
        /// </summary>
        public System.Collections.Generic.List<ReplayHistory> History { get; private set; }

        /// <summary>
        /// Sends a message through the same check, logging and dispatch as one raised by the
        /// GameModule event. The listener itself is passed as sender, which OnMessageReceived does
        /// not read.
        /// </summary>
        public void MessageReceived(GameMessageReceived message)
        {
            OnMessageReceived(this, message);
        }

        /// <summary>
        /// Detaches from the GameModule singleton's event; until this runs the singleton keeps
        /// calling OnMessageReceived and History keeps growing. Calling it twice does no harm,
        /// because removing a handler that is not in the delegate leaves the delegate unchanged.
        /// </summary>
        public void CleanUpEvents()
        {
            if (Singleton<GameModule>.Instance.MessageReceived != null)
            {
                Singleton<GameModule>.Instance.MessageReceived -= OnMessageReceived;
            }
        }

        /// <summary>
        /// When a message is received, check its validity
        /// and issue it.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="gameMessageReceived">The received game message</param>
        private void OnMessageReceived(object sender, GameMessageReceived gameMessageReceived)
        {
            var message = gameMessageReceived.Message;

            // A message that fails the check goes to CRCCheckFailed and is neither added to
            // History nor dispatched.
            if (!CRCCheck(message))
            {
                CRCCheckFailed(message);
                return;
            }

            // Store operation for replay log
            History.Add(new ReplayHistory(Time.realtimeSinceStartup - _timeStarted, message.OpCode, message.RawData));

            // Falls back to GameEventOps.Default when parsing throws the caught exception type.
            // The History entry above is already recorded, so a message stays in the replay log
            // even when its opcode cannot be dispatched or its payload later fails to parse.
            var operation = GameEventOps.Default;
            try
            {
                // The opcode is turned into text and parsed back by member name or number. For a
                // numeric string Enum.Parse returns that value even when no member is defined for
                // it, and such a value ends in a switch default.
                operation = (GameEventOps)Enum.Parse(typeof(GameEventOps), message.OpCode.ToString());
            }
            catch (InvalidCastException exception)
            {
                Log.Error("invalid operation type", exception);
            }

            // For an int-backed enum GetHashCode returns the underlying number, so this compares
            // the opcode value itself: value 42 goes to IssueGameCommand, value 150 to
            // IssueDebugCommand. Default also passes through this test by its own value.
            if (operation.GetHashCode() < DebugEnumLimit)
            {
                IssueGameCommand(operation, message);
            }
            else
            {
                IssueDebugCommand(operation, message);
            }
        }

        #region Game Events

        /// <summary>
        /// Routes an operation below the limit to its handler, which reads RawData itself. Parse
        /// and key errors thrown by a handler are not caught here or in OnMessageReceived, so they
        /// propagate to whoever raised or passed in the message.
        /// </summary>
        private void IssueGameCommand(GameEventOps operation, GameMessage message)
        {
            switch (operation)
            {
                case GameEventOps.UnitDrive:
                    OnUnitDrive(message.RawData);
                    break;
                case GameEventOps.UnitAttack:
                    OnUnitAttack(message.RawData);
                    break;
                case GameEventOps.UnitEvolve:
                    OnUnitEvolve(message.RawData);
                    break;
                case GameEventOps.UnitBlock:
                    OnUnitBlock(message.RawData);
                    break;
                case GameEventOps.UnitEvacuation:
                    // Vanished, destroyed or bounced
                    OnUnitEvacuation(message.RawData);
                    break;
                case GameEventOps.UnitTarget:
                    OnUnitTarget(message.RawData);
                    break;
                case GameEventOps.InterceptIsUse:
                    OnInterceptIsUse(message.RawData);
                    break;
                case GameEventOps.AutoAttack:
                    OnAutoAttack(message.RawData);
                    break;
                case GameEventOps.TriggerZoneSet:
                    OnTriggerZoneSet(message.RawData);
                    break;
                case GameEventOps.HandDiscard:
                    OnHandDiscard(message.RawData);
                    break;
                case GameEventOps.HandOverride:
                    OnHandOverride(message.RawData);
                    break;
                case GameEventOps.HandUse:
                    OnHandUse(message.RawData);
                    break;
                case GameEventOps.CheckFirstSeed:
                    OnCheckFirstSeed(message.RawData);
                    break;
                case GameEventOps.CheckMulliganNum:
                    OnCheckMulliganNum(message.RawData);
                    break;
                case GameEventOps.TurnEnd:
                    OnTurnEnd(message.RawData);
                    break;
                case GameEventOps.DirectionEnd:
                    OnDirectionEnd(message.RawData);
                    break;
                case GameEventOps.Mulligan:
                    OnMulligan(message.RawData);
                    break;
                case GameEventOps.Surrender:
                    OnSurrender(message.RawData);
                    break;
                case GameEventOps.CardSelect:
                    OnCardSelect(message.RawData);
                    break;
                case GameEventOps.DeckEntry:
                    OnDeckEntry(message.RawData);
                    break;
                case GameEventOps.DeckEntrySingleMode:
                    OnDeckEntrySingleMode(message.RawData);
                    break;
                // Neither unfreeze operation has a payload field this side reads, so RawData is
                // not passed on.
                case GameEventOps.UnFreeze:
                    OnUnFreeze();
                    break;
                case GameEventOps.UnFreezeResponse:
                    OnUnFreezeResponse();
                    break;
                case GameEventOps.CheckParameter:
                    OnParameterCheck(message.RawData);
                    break;
                case GameEventOps.CheckParameterResult:
                    OnParameterCheckResult(message.RawData);
                    break;
                case GameEventOps.DisConnectionResult:
                    OnDisConnectionResult(message.RawData);
                    break;
                // Any operation without a case here ends in this branch and is logged as a warning
                // and dropped. That covers Default after a failed parse and any debug operation
                // whose value is below 100.
                default:
                    UnRecognisedOpCode(message);
                    break;
            }
        }

        #endregion Game Events

        #region Debug Events

        /// <summary>
        /// Routes an operation whose value is 100 or more to a debug handler. Each of these
        /// handlers reads remainingSecond and playerIndex and never reads sendPlayer.
        /// </summary>
        private void IssueDebugCommand(GameEventOps operation, GameMessage message)
        {
            switch(operation)
            {
                case GameEventOps.DebugUnitSummons:
                    OnDebugUnitSummons(message.RawData);
                    break;
                case GameEventOps.DebugAddCard:
                    OnDebugAddCard(message.RawData);
                    break;
                case GameEventOps.DebugUnitActivate:
                    OnDebugUnitActivate(message.RawData);
                    break;
                case GameEventOps.DebugUnitAttack:
                    OnDebugUnitAttack(message.RawData);
                    break;
                case GameEventOps.DebugUnitBpChange:
                    OnDebugUnitBpChange(message.RawData);
                    break;
                case GameEventOps.DebugUnitBaseBpChange:
                    OnDebugUnitBaseBpChange(message.RawData);
                    break;
                case GameEventOps.DebugAddJoker:
                    OnDebugAddJoker(message.RawData);
                    break;
                case GameEventOps.DebugJokerId:
                    OnDebugJokerId(message.RawData);
                    break;
                case GameEventOps.DebugJokerCustomId:
                    OnDebugJokerCustomId(message.RawData);
                    break;
                case GameEventOps.DebugHandDraw:
                    OnDebugHandDraw(message.RawData);
                    break;
                case GameEventOps.DebugHandClear:
                    OnDebugHandClear(message.RawData);
                    break;
                case GameEventOps.DebugUnitClear:
                    OnDebugUnitClear(message.RawData);
                    break;
                case GameEventOps.DebugTriggerZoneClear:
                    OnDebugTriggerZoneClear(message.RawData);
                    break;
                case GameEventOps.DebugCpMax:
                    OnDebugCpMax(message.RawData);
                    break;
                case GameEventOps.DebugCpZero:
                    OnDebugCpZero(message.RawData);
                    break;
                case GameEventOps.DebugLpMax:
                    OnDebugLPMax(message.RawData);
                    break;
                case GameEventOps.DebugLpDamage:
                    OnDebugLpDamage(message.RawData);
                    break;
                case GameEventOps.DebugJokerMax:
                    OnDebugJokerMax(message.RawData);
                    break;
                case GameEventOps.DebugJokerZero:
                    OnDebugJokerZero(message.RawData);
                    break;
                case GameEventOps.DebugTimerLock:
                    OnDebugTimerLock(message.RawData);
                    break;
                case GameEventOps.DebugTriggerSet:
                    OnDebugTriggerSet(message.RawData);
                    break;
                // A game operation whose value is at or above the limit ends in this branch and is
                // only logged.
                default:
                    UnRecognisedOpCode(message);
                    break;
            }
        }

        #endregion Debug Events

        #region Game Events

        /// <summary>
        /// Forwards the unfreeze signal without reading any payload.
        /// </summary>
        private void OnUnFreeze()
        {
            BattleServer.Instance.Listener.OnUnFreezeTime();
        }

        private void OnUnFreezeResponse()
        {
            BattleServer.Instance.Listener.OnUnFreezeResponse();
        }

        /// <summary>
        /// Reads sendPlayer, remainingSecond and cardIndex as integers. A missing key makes the
        /// indexer return null, so the ToObject call throws, and malformed text makes JObject.Parse
        /// throw; the same holds for every handler below. The trailing argument in this call is
        /// null.
        /// </summary>
        private void OnUnitDrive(string rawData)
        {
            var jsonData = JObject.Parse(rawData);
            BattleServer.Instance.Listener.OnServerUnitDrive(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["cardIndex"].ToObject<int>(),
                null);
        }

        /// <summary>
        /// Same shape as OnUnitDrive, but the third value comes from unitIndex instead of
        /// cardIndex.
        /// </summary>
        private void OnUnitAttack(string rawData)
        {
            var jsonData = JObject.Parse(rawData);
            BattleServer.Instance.Listener.OnServerUnitAttack(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["unitIndex"].ToObject<int>(),
                null);
        }

        /// <summary>
        /// Carries both cardIndex and unitIndex, passed in that order after the two common fields
        /// and before the trailing null.
        /// </summary>
        private void OnUnitEvolve(string rawData)
        {
            var jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnServerUnitEvolve(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["cardIndex"].ToObject<int>(),
                jsonData["unitIndex"].ToObject<int>(),
                null);
        }

        /// <summary>
        /// Unlike the drive and attack handlers, this listener call takes no trailing null
        /// argument.
        /// </summary>
        private void OnUnitBlock(string rawData)
        {
            var jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnServerUnitBlock(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["unitIndex"].ToObject<int>());
        }

        /// <summary>
        /// Reads the same three keys as OnUnitAttack; the one opcode covers every removal case
        /// noted at its dispatch case.
        /// </summary>
        private void OnUnitEvacuation(string rawData)
        {
            var jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnServerUnitEvacuation(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["unitIndex"].ToObject<int>(),
                null);
        }

        /// <summary>
        /// unitIndexes is a JSON array read as int[]; an empty JSON array becomes a zero-length
        /// array.
        /// </summary>
        private void OnUnitTarget(string rawData)
        {
            var jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnServerUnitTarget(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["unitIndexes"].ToObject<int[]>(),
                null);
        }

        /// <summary>
        /// Reads a single index key and, like OnUnitBlock, passes no trailing argument.
        /// </summary>
        private void OnInterceptIsUse(string rawData)
        {
            var jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnServerInterceptIsUse(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["index"].ToObject<int>());
        }

        /// <summary>
        /// Only the two common fields are read; this payload has no index.
        /// </summary>
        private void OnAutoAttack(string rawData)
        {
            var jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnServerAutoAttack(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["remainingSecond"].ToObject<int>());
        }

        /// <summary>
        /// The single index key is read the same way as in OnHandUse and OnTriggerZoneSet, each
        /// followed by a trailing null.
        /// </summary>
        private void OnHandDiscard(string rawData)
        {
            var jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnServerHandDiscard(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["index"].ToObject<int>(),
                null);
        }

        /// <summary>
        /// baseIndex and moveIndex are forwarded in that order; swapping the two keys would swap
        /// the arguments without any error being raised.
        /// </summary>
        private void OnHandOverride(string rawData)
        {
            var jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnServerHandOverride(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["baseIndex"].ToObject<int>(),
                jsonData["moveIndex"].ToObject<int>(),
                null);
        }

        private void OnHandUse(string rawData)
        {
            var jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnServerHandUse(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["index"].ToObject<int>(),
                null);
        }

        private void OnTriggerZoneSet(string rawData)
        {
            var jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnServerTriggerZoneSet(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["index"].ToObject<int>(),
                null);
        }

        /// <summary>
        /// Turn end reads only the two common fields, then passes the trailing null.
        /// </summary>
        private void OnTurnEnd(string rawData)
        {
            var jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnServerTurnEnd(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["remainingSecond"].ToObject<int>(),
                null);
        }

        /// <summary>
        /// Like OnSurrender and OnAutoAttack, this forwards only sendPlayer and remainingSecond.
        /// </summary>
        private void OnDirectionEnd(string rawData)
        {
            var jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnServerDirectionEnd(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["remainingSecond"].ToObject<int>());
        }

        /// <summary>
        /// isDone is read as a bool and forwarded as the third argument.
        /// </summary>
        private void OnMulligan(string rawData)
        {
            var jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnServerMulligan(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["isDone"].ToObject<bool>());
        }

        private void OnSurrender(string rawData)
        {
            var jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnServerSurrender(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["remainingSecond"].ToObject<int>());
        }

        /// <summary>
        /// indexes is an array, read the same way as unitIndexes in OnUnitTarget.
        /// </summary>
        private void OnCardSelect(string rawData)
        {
            var jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnServerCardSelect(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["indexes"].ToObject<int[]>(),
                null);
        }

        /// <summary>
        /// The deck entry carries no remainingSecond. playerName and deckName are read as strings,
        /// agentId, customId and jokerLv as integers, and deck and goldCards as int arrays.
        /// </summary>
        private void OnDeckEntry(string rawData)
        {
            var jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnServerDeckEntry(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["playerName"].ToObject<string>(),
                jsonData["agentId"].ToObject<int>(),
                jsonData["customId"].ToObject<int>(),
                jsonData["jokerLv"].ToObject<int>(),
                jsonData["deckName"].ToObject<string>(),
                jsonData["deck"].ToObject<int[]>(),
                jsonData["goldCards"].ToObject<int[]>());
        }

        /// <summary>
        /// Reads the same keys as OnDeckEntry and calls the same OnServerDeckEntry, so both opcodes
        /// reach the listener in the same way; only the opcode stored in History tells them apart.
        /// </summary>
        private void OnDeckEntrySingleMode(string rawData)
        {
            var jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnServerDeckEntry(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["playerName"].ToObject<string>(),
                jsonData["agentId"].ToObject<int>(),
                jsonData["customId"].ToObject<int>(),
                jsonData["jokerLv"].ToObject<int>(),
                jsonData["deckName"].ToObject<string>(),
                jsonData["deck"].ToObject<int[]>(),
                jsonData["goldCards"].ToObject<int[]>());
        }

        /// <summary>
        /// This setup check and the mulligan count below each carry one integer key and no
        /// sendPlayer or remainingSecond.
        /// </summary>
        private void OnCheckFirstSeed(string rawData)
        {
            var jsonData = JObject.Parse(rawData);
            BattleServer.Instance.Listener.OnCheckFirstSeed(jsonData["firstSeed"].ToObject<int>());
        }

        private void OnCheckMulliganNum(string rawData)
        {
            var jsonData = JObject.Parse(rawData);
            BattleServer.Instance.Listener.OnCheckMulliganNum(jsonData["num"].ToObject<int>());
        }

        /// <summary>
        /// data is passed on as a string; this method does not parse what it contains.
        /// </summary>
        private void OnParameterCheck(string rawData)
        {
            var jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnParameterCheck(
                jsonData["commandIndex"].ToObject<int>(),
                jsonData["data"].ToObject<string>());
        }

        private void OnParameterCheckResult(string rawData)
        {
            var jsonData = JObject.Parse(rawData);
            BattleServer.Instance.Listener.OnParameterCheckResult(jsonData["result"].ToObject<int>());
        }

        /// <summary>
        /// Here remainingSecond comes last, after disConnectionPlayer, while in the other game
        /// handlers it is the second argument.
        /// </summary>
        private void OnDisConnectionResult(string rawData)
        {
            var jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDisConnectionResult(
                jsonData["sendPlayer"].ToObject<int>(),
                jsonData["disConnectionPlayer"].ToObject<int>(),
                jsonData["remainingSecond"].ToObject<int>());
        }

        private bool CRCCheck(GameMessage message)
        {
            return true;
        }

        private void CRCCheckFailed(GameMessage message)
        {
        }

        /// <summary>
        /// Passes the whole message to the warning log, so its opcode and payload can be seen;
        /// nothing is forwarded to the listener.
        /// </summary>
        private void UnRecognisedOpCode(GameMessage message)
        {
            Log.Warning("unrecognised message", message);
        }

        #endregion Game Events

        #region Debug Events

        /// <summary>
        /// The debug handlers are public, so a raw JSON string can be passed to them directly as
        /// well as through IssueDebugCommand. The keys are read in this order: remainingSecond,
        /// playerIndex, then cardId, lv and the isGold, isFoil and isToken flags.
        /// </summary>
        public void OnDebugUnitSummons(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugUnitSummons(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>(),
                jsonData["cardId"].ToObject<int>(),
                jsonData["lv"].ToObject<int>(),
                jsonData["isGold"].ToObject<bool>(),
                jsonData["isFoil"].ToObject<bool>(),
                jsonData["isToken"].ToObject<bool>());
        }
        /// <summary>
        /// Reads the same seven keys, in the same order, as OnDebugUnitSummons and
        /// OnDebugTriggerSet.
        /// </summary>
        public void OnDebugAddCard(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugAddCard(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>(),
                jsonData["cardId"].ToObject<int>(),
                jsonData["lv"].ToObject<int>(),
                jsonData["isGold"].ToObject<bool>(),
                jsonData["isFoil"].ToObject<bool>(),
                jsonData["isToken"].ToObject<bool>());
        }
        /// <summary>
        /// listIndex picks the entry, and isActivate is the bool forwarded last.
        /// </summary>
        public void OnDebugUnitActivate(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugUnitActivate(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>(),
                jsonData["listIndex"].ToObject<int>(),
                jsonData["isActivate"].ToObject<bool>());
        }
        /// <summary>
        /// Same layout as OnDebugUnitActivate, with isAttack as the final bool.
        /// </summary>
        public void OnDebugUnitAttack(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugUnitAttack(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>(),
                jsonData["listIndex"].ToObject<int>(),
                jsonData["isAttack"].ToObject<bool>());
        }
        /// <summary>
        /// value is forwarded as read, with no range check in this method.
        /// </summary>
        public void OnDebugUnitBpChange(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugUnitBpChange(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>(),
                jsonData["listIndex"].ToObject<int>(),
                jsonData["value"].ToObject<int>());
        }
        /// <summary>
        /// Reads the same keys as OnDebugUnitBpChange but calls the base variant on the listener.
        /// </summary>
        public void OnDebugUnitBaseBpChange(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugUnitBaseBpChange(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>(),
                jsonData["listIndex"].ToObject<int>(),
                jsonData["value"].ToObject<int>());
        }
        /// <summary>
        /// Forwards only the two common debug keys.
        /// </summary>
        public void OnDebugAddJoker(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugAddJoker(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>());
        }
        /// <summary>
        /// Here value is forwarded before playerIndex, the reverse of the BP handlers; keep that
        /// order in mind when changing either side.
        /// </summary>
        public void OnDebugJokerId(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugJokerId(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["value"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>());
        }
        /// <summary>
        /// Same argument order as OnDebugJokerId: remainingSecond, value, then playerIndex.
        /// </summary>
        public void OnDebugJokerCustomId(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugJokerCustomId(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["value"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>());
        }
        /// <summary>
        /// num is forwarded as the third argument, after the two common keys.
        /// </summary>
        public void OnDebugHandDraw(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugHandDraw(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>(),
                jsonData["num"].ToObject<int>());
        }
        /// <summary>
        /// This clear handler and the two below read only remainingSecond and playerIndex.
        /// </summary>
        public void OnDebugHandClear(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugHandClear(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>());
        }
        public void OnDebugUnitClear(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugUnitClear(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>());
        }

        /// <summary>
        /// Uses the full card payload of OnDebugUnitSummons; it is reached from the last case of
        /// IssueDebugCommand.
        /// </summary>
        public void OnDebugTriggerSet(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugTriggerSet(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>(),
                jsonData["cardId"].ToObject<int>(),
                jsonData["lv"].ToObject<int>(),
                jsonData["isGold"].ToObject<bool>(),
                jsonData["isFoil"].ToObject<bool>(),
                jsonData["isToken"].ToObject<bool>());
        }
        public void OnDebugTriggerZoneClear(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugTriggerZoneClear(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>());
        }
        /// <summary>
        /// The CP, LP and joker handlers below each forward only remainingSecond and playerIndex.
        /// </summary>
        public void OnDebugCpMax(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugCpMax(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>());
        }
        public void OnDebugCpZero(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugCpZero(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>());
        }
        public void OnDebugLPMax(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugLPMax(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>());
        }
        /// <summary>
        /// No damage amount is read from the payload; only the two common keys are passed on.
        /// </summary>
        public void OnDebugLpDamage(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugLpDamage(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>());
        }
        public void OnDebugJokerMax(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugJokerMax(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>());
        }
        public void OnDebugJokerZero(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugJokerZero(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>());
        }
        /// <summary>
        /// The payload gives no on or off flag; only remainingSecond and playerIndex are forwarded.
        /// </summary>
        public void OnDebugTimerLock(string rawData)
        {
            JObject jsonData = JObject.Parse(rawData);

            BattleServer.Instance.Listener.OnDebugTimerLock(
                jsonData["remainingSecond"].ToObject<int>(),
                jsonData["playerIndex"].ToObject<int>());
        }

        #endregion Debug Events
    }
}
