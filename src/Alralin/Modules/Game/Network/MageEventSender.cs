/*
 * Turns player and debug actions into JSON game messages and sends them over the network through
 * GameModule. Each public action method builds a JObject payload, wraps it with its GameEventOps
 * op code in CreateGameMessage, and passes it to SendMessage. SendMessage also hands the same
 * message straight to the injected listener as if it had been received, and can lock the operation
 * controller until further input is allowed. Most player actions stamp the payload with PlayerId
 * under "sendPlayer", while the debug and check messages carry only their own fields. Send
 * failures reach subscribers of OnError, tagged with the name of the op that failed.
 */
using Battle;
using Newtonsoft.Json.Linq;
using System;
using Dortario.MageSDK.Utils;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Game.Network
{


    public partial class MageEventSender : IEventSender, IEventSenderDebug
    {
        /// <summary>
        /// Gets every outgoing message whose sendLocal flag is true, so the local game applies its
        /// own action without waiting for the network; set once in the constructor.
        /// </summary>
        IEventListener m_NetworkListener;

        /// <summary>
        /// PlayerId can also be changed later through its public setter, and each payload reads it
        /// at build time, so a change affects only messages built after it.
        /// </summary>
        public MageEventSender(int playerId, IEventListener networkListener)
        {
            PlayerId = playerId;
            m_NetworkListener = networkListener;
        }

        /// <summary>
        /// Raised only from the send callback in SendMessage, with the failing op's enum name as
        /// the exception's first argument; with no subscribers a failure is silently dropped.
        /// </summary>
        public event EventHandler<EventSenderException> OnError;
        #region Implement IEventSender

        #region Private Util

        /// <summary>
        /// Wraps an op code and its already serialized payload text; the CRC field is not computed
        /// here, so every message leaves this class without one.
        /// </summary>
        GameMessage CreateGameMessage(int opCode, string data)
        {
            return new GameMessage
            {
                CRC = string.Empty,
                OpCode = opCode,
                RawData = data
            };
        }
        /// <summary>
        /// Central send path for every public method: network send first, then an optional local
        /// echo, then an optional lock. With the defaults (lock and local both true) a call such as
        /// UnitAttack sends, echoes to m_NetworkListener and locks; HandDiscard passes isLock false
        /// and only sends and echoes; FreezeTime passes sendLocal false and only sends and locks.
        /// </summary>
        void SendMessage(GameMessage message, bool isLock = true, bool sendLocal = true)
        {
            // The lambda captures the message so the error report can name its op even though the
            // callback runs only when GameModule reports a failure.
            GameModule.Instance.SendMessage<GameMessage>(message, (exception) =>
            {
                
                // Checked inside the callback, so a handler subscribed after sending but before
                // the failure still gets notified.
                if (OnError != null)
                {
                    // Converts the numeric op code to its decimal string and parses it back into
                    // GameEventOps, so ops.ToString() yields the member name; for example an op
                    // code equal to (int)GameEventOps.TurnEnd is reported as "TurnEnd".
                    GameEventOps ops = (GameEventOps)Enum.Parse(typeof(GameEventOps), message.OpCode.ToString());
                    OnError(this, new EventSenderException(ops.ToString(), exception));
                }

            });


            //take responsible for send message to local here;
            if (sendLocal)
            {
                // The local delivery does not depend on the network callback, so the listener sees
                // the action even if the send later fails and OnError fires.
                m_NetworkListener.MessageReceived(new GameMessageReceived(message));
            }
            //is need to lock message
            if (isLock)
            {
                // Runs after both the send and the local echo, so the listener has already
                // processed the message when the operation controller becomes locked.
                OperationControllerBase.Instance.Lock();
            }
        }

        #endregion


        /// <summary>
        /// Only logs; handlers attached to OnError stay subscribed after this call.
        /// </summary>
        public void CleanUpEvents()
        {
            Log.Debug("Nothing to clean up in MageEventSender");
        }

        /// <summary>
        /// Written into the "sendPlayer" field of the player action payloads and of
        /// DisConnectionResult; the check and debug payloads do not read it.
        /// </summary>
        public int PlayerId { get; set; }

        /// <summary>
        /// Sends with the default lock and local echo; the payload keys are "sendPlayer",
        /// "remainingSecond" and "cardIndex".
        /// </summary>
        public void UnitDrive(int remainingSecond, int cardIndex)
        {
            // JObject.ToString() serializes with indentation by default, so the RawData text spans
            // several lines.
            JObject data = new JObject
            { 
                {"sendPlayer",PlayerId},
                {"remainingSecond",remainingSecond},
                {"cardIndex",cardIndex}
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.UnitDrive, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Same shape as UnitDrive except the index is sent as "unitIndex" under the UnitAttack op,
        /// with lock and local echo.
        /// </summary>
        public void UnitAttack(int remainingSecond, int unitIndex)
        {
            JObject data = new JObject
            { 
                {"sendPlayer",PlayerId},
                {"remainingSecond",remainingSecond},
                {"unitIndex",unitIndex}
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.UnitAttack, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Carries both the hand card index and the board unit index in one payload, so the
        /// receiver gets the two together in a single message.
        /// </summary>
        public void UnitEvolve(int remainingSecond, int cardIndex, int unitIndex)
        {
            JObject data = new JObject
            { 
                {"sendPlayer",PlayerId},
                {"remainingSecond",remainingSecond},
                {"cardIndex",cardIndex},
                {"unitIndex",unitIndex}
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.UnitEvolve, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Identical payload to UnitAttack; only the UnitBlock op code tells the two apart.
        /// </summary>
        public void UnitBlock(int remainingSecond, int unitIndex)
        {
            JObject data = new JObject
            { 
                {"sendPlayer",PlayerId},
                {"remainingSecond",remainingSecond},
                {"unitIndex",unitIndex}
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.UnitBlock, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Identical payload to UnitAttack and UnitBlock, distinguished only by the UnitEvacuation
        /// op code.
        /// </summary>
        public void UnitEvacuation(int remainingSecond, int unitIndex)
        {
            JObject data = new JObject
            { 
                {"sendPlayer",PlayerId},
                {"remainingSecond",remainingSecond},
                {"unitIndex",unitIndex}
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.UnitEvacuation, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// The int array is copied element by element into a JArray, so "unitIndexes" is serialized
        /// as a JSON array of numbers in the caller's order.
        /// </summary>
        public void UnitTarget(int remainingSecond, int[] unitIndexes)
        {
            JObject data = new JObject
            { 
                {"sendPlayer",PlayerId},
                {"remainingSecond",remainingSecond},
                {"unitIndexes", new JArray(unitIndexes)}
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.UnitTarget, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Uses the plain key "index" rather than unitIndex or cardIndex; sent with lock and local
        /// echo.
        /// </summary>
        public void InterceptIsUse(int remainingSecond, int index)
        {

            JObject data = new JObject
            { 
                {"sendPlayer",PlayerId},
                {"remainingSecond",remainingSecond},
                {"index",index}
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.InterceptIsUse, data.ToString());
            SendMessage(gameMessage);


        }

        /// <summary>
        /// The smallest player action payload, holding only the sender and the remaining time, sent
        /// with lock and local echo.
        /// </summary>
        public void AutoAttack(int remainingSecond)
        {
            JObject data = new JObject
            { 
                {"sendPlayer",PlayerId},
                {"remainingSecond",remainingSecond},
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.AutoAttack, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Parameters come as (index, remainingSecond), the reverse of the unit methods, but the
        /// JSON is keyed by name so the order of fields does not matter to a reader that looks them
        /// up by key.
        /// </summary>
        public void HandUse(int index, int remainingSecond)
        {
            JObject data = new JObject
            { 
                {"sendPlayer",PlayerId},
                {"remainingSecond",remainingSecond},
                {"index",index}
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.HandUse, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Same payload as HandUse under a different op, but sent without locking the operation
        /// controller.
        /// </summary>
        public void HandDiscard(int index, int remainingSecond)
        {

            JObject data = new JObject
            { 
                {"sendPlayer",PlayerId},
                {"remainingSecond",remainingSecond},
                {"index",index}
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.HandDiscard, data.ToString());
            // isLock is false and sendLocal keeps its default of true, so the discard is echoed
            // locally and further input stays unlocked.
            SendMessage(gameMessage, false);
        }

        /// <summary>
        /// Moves or overrides one hand slot with another, identified by baseIndex and moveIndex;
        /// like HandDiscard it does not lock.
        /// </summary>
        public void HandOverride(int baseIndex, int moveIndex, int remainingSecond)
        {
            JObject data = new JObject
            { 
                {"sendPlayer",PlayerId},
                {"baseIndex",baseIndex},
                {"moveIndex",moveIndex},
                {"remainingSecond",remainingSecond}
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.HandOverride, data.ToString());
            SendMessage(gameMessage, false);
        }

        /// <summary>
        /// Payload matches HandUse, and like the other hand and trigger zone edits here it skips
        /// the lock.
        /// </summary>
        public void TriggerZoneSet(int remainingSecond, int index)
        {
            JObject data = new JObject
            { 
                {"sendPlayer",PlayerId},
                {"remainingSecond",remainingSecond},
                {"index",index}
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.TriggerZoneSet, data.ToString());
            SendMessage(gameMessage, false);
        }

        /// <summary>
        /// Locks after sending, so no further operation goes through until something else unlocks
        /// the controller.
        /// </summary>
        public void TurnEnd(int remainingSecond)
        {
            JObject data = new JObject
            { 
                {"sendPlayer",PlayerId},
                {"remainingSecond", remainingSecond}
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.TurnEnd, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Same two-field payload as TurnEnd, sent under DirectionEnd with lock and local echo.
        /// </summary>
        public void DirectionEnd(int remainingSecond)
        {
            JObject data = new JObject
            { 
                {"sendPlayer",PlayerId},
                {"remainingSecond",remainingSecond}
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DirectionEnd, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// The boolean isDone is serialized as a JSON true or false, not as a number.
        /// </summary>
        public void Mulligan(bool isDone, int remainingSecond)
        {
            JObject data = new JObject
            { 
                {"sendPlayer",PlayerId},
                {"isDone",isDone},
                {"remainingSecond",remainingSecond}
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.Mulligan, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Two-field payload like TurnEnd; sent with the default lock and local echo.
        /// </summary>
        public void Surrender(int remainingSecond)
        {
            JObject data = new JObject
            { 
                {"sendPlayer",PlayerId},
                {"remainingSecond", remainingSecond},
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.Surrender, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Like UnitTarget, the index array becomes a JSON number array under "indexes", here
        /// placed before the remaining time.
        /// </summary>
        public void CardSelect(int[] indexes, int remainingSecond)
        {
            JObject data = new JObject
            { 
                {"sendPlayer",PlayerId},
                {"indexes", new JArray(indexes)},
                {"remainingSecond", remainingSecond},
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.CardSelect, data.ToString());
            SendMessage(gameMessage);
        }


        /// <summary>
        /// Besides the numeric ids, the player and deck names are sent as text, and both the deck
        /// list and goldCards are copied into JSON number arrays.
        /// </summary>
        public void DeckEntry(string playerName, int agentId, int customId, int jokerLv, string deckName, int[] deck, int[] goldCards)
        {
            JObject data = new JObject
            { 
                {"sendPlayer",PlayerId},
                {"playerName",playerName},
                {"agentId", agentId},
                {"customId", customId},
                {"jokerLv", jokerLv},
                {"deckName", deckName},
                {"deck", new JArray(deck)},
                {"goldCards", new JArray(goldCards)},
                
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DeckEntry, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Builds exactly the same payload as DeckEntry; only the DeckEntrySingleMode op code
        /// differs.
        /// </summary>
        public void DeckEntrySingleMode(string playerName, int agentId, int customId, int jokerLv, string deckName, int[] deck, int[] goldCards)
        {
            JObject data = new JObject
            { 
                {"sendPlayer",PlayerId},
                {"playerName",playerName},
                {"agentId", agentId},
                {"customId", customId},
                {"jokerLv", jokerLv},
                {"deckName", deckName},
                {"deck", new JArray(deck)},
                {"goldCards", new JArray(goldCards)},
                
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DeckEntrySingleMode, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Sends an empty payload and skips the local echo, so only the network side hears about
        /// it, while the controller is still locked.
        /// </summary>
        public void FreezeTime()
        {
            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.Freeze, string.Empty);
            SendMessage(gameMessage, true, false);
        }

        /// <summary>
        /// Same handling as FreezeTime, with an empty payload, no local echo and a lock, under the
        /// UnFreeze op.
        /// </summary>
        public void UnFreezeTime()
        {
            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.UnFreeze, string.Empty);
            SendMessage(gameMessage, true, false);

        }

        /// <summary>
        /// Same handling as FreezeTime and UnFreezeTime, under the UnFreezeResponse op.
        /// </summary>
        public void UnFreezeResponse()
        {
            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.UnFreezeResponse, string.Empty);
            SendMessage(gameMessage, true, false);
        }

        /// <summary>
        /// Carries only the seed value, with no sender field, under the CheckFirstSeed op; it still
        /// locks and echoes locally.
        /// </summary>
        public void CheckFirstSeed(int firstSeed)
        {
            JObject data = new JObject
            { 
                {"firstSeed", firstSeed},
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.CheckFirstSeed, data.ToString());
            SendMessage(gameMessage);
        }


        /// <summary>
        /// Same pattern as CheckFirstSeed, sending a single count under the "num" key.
        /// </summary>
        public void CheckMulliganNum(int num)
        {
            JObject data = new JObject
            { 
                {"num", num},
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.CheckMulliganNum, data.ToString());
            SendMessage(gameMessage);
        }

        #endregion



        #region IEventSenderDebug


        /// <summary>
        /// The data argument is embedded as a JSON string value inside the outer object, so any
        /// JSON it holds is escaped rather than nested.
        /// </summary>
        public void ParameterCheck(int commandIndex,string data)
        {
             JObject jobject = new JObject
            { 
                {"commandIndex", commandIndex},
                {"data", data},
            };

             GameMessage gameMessage = CreateGameMessage((int)GameEventOps.CheckParameter, jobject.ToString());
             SendMessage(gameMessage);
        }

        /// <summary>
        /// Reports an integer result under the CheckParameterResult op, without a sender field,
        /// with lock and local echo.
        /// </summary>
        public void ParameterCheckResult(int result)
        {
            JObject data = new JObject
            { 
                {"result", result},
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.CheckParameterResult, data.ToString());
            SendMessage(gameMessage);
        }


        /// <summary>
        /// Debug payloads name their target with playerIndex instead of the sender's PlayerId, and
        /// the three flags are sent as JSON booleans.
        /// </summary>
        public void DebugUnitSummons(int playerIndex, int cardId, int lv, bool isGold, bool isFoil, bool isToken, int remainingSecond)
        {
            JObject data = new JObject 
            {
                { "playerIndex", playerIndex },
                { "cardId", cardId },
                { "lv", lv },
                { "isGold", isGold },
                { "isFoil", isFoil },
                { "isToken", isToken},
                { "remainingSecond", remainingSecond },
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugUnitSummons, data.ToString());
            SendMessage(gameMessage);
        }


        /// <summary>
        /// Same seven fields as DebugUnitSummons; only the DebugAddCard op code differs.
        /// </summary>
        public void DebugAddCard(int playerIndex, int cardId, int lv, bool isGold, bool isFoil, bool isToken, int remainingSecond)
        {

            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "cardId", cardId },
                { "lv", lv },
                { "isGold", isGold },
                { "isFoil", isFoil },
                { "isToken", isToken},
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugAddCard, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Targets one entry by playerIndex and listIndex and sends the flag as a JSON boolean.
        /// </summary>
        public void DebugUnitActivate(int playerIndex, int listIndex, bool isActivate, int remainingSecond)
        {
            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "listIndex", listIndex },
                { "isActivate", isActivate },
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugUnitActivate, data.ToString());
            SendMessage(gameMessage);
        }


        /// <summary>
        /// Same shape as DebugUnitActivate, with the flag keyed "isAttack" under the
        /// DebugUnitAttack op.
        /// </summary>
        public void DebugUnitAttack(int playerIndex, int listIndex, bool isAttack, int remainingSecond)
        {


            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "listIndex", listIndex },
                { "isAttack", isAttack },
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugUnitAttack, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Sends an integer under "value" for the unit picked by playerIndex and listIndex.
        /// </summary>
        public void DebugUnitBpChange(int playerIndex, int listIndex, int value, int remainingSecond)
        {
            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "listIndex", listIndex },
                { "value", value },
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugUnitBpChange, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Payload identical to DebugUnitBpChange; only the DebugUnitBaseBpChange op code separates
        /// them.
        /// </summary>
        public void DebugUnitBaseBpChange(int playerIndex, int listIndex, int value, int remainingSecond)
        {
            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "listIndex", listIndex },
                { "value", value },
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugUnitBaseBpChange, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Needs only the target player index and the remaining time.
        /// </summary>
        public void DebugAddJoker(int playerIndex, int remainingSecond)
        {
            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugAddJoker, data.ToString());
            SendMessage(gameMessage);
        }


        /// <summary>
        /// Sends a single integer under "value" for the given player under the DebugJokerId op.
        /// </summary>
        public void DebugJokerId(int playerIndex, int value, int remainingSecond)
        {
            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "value", value },
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugJokerId, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Payload identical to DebugJokerId, under the DebugJokerCustomId op.
        /// </summary>
        public void DebugJokerCustomId(int playerIndex, int value, int remainingSecond)
        {
            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "value", value },
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugJokerCustomId, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// The count is sent under "num", the same key CheckMulliganNum uses.
        /// </summary>
        public void DebugHandDraw(int playerIndex, int num, int remainingSecond)
        {
            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "num", num },
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugHandDraw, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Two-field debug payload, playerIndex and remainingSecond, under the DebugHandClear op.
        /// </summary>
        public void DebugHandClear(int playerIndex, int remainingSecond)
        {
            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugHandClear, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Same two fields as DebugHandClear, under the DebugUnitClear op.
        /// </summary>
        public void DebugUnitClear(int playerIndex, int remainingSecond)
        {
            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugUnitClear, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Same seven fields as DebugUnitSummons and DebugAddCard, sent under the DebugTriggerSet
        /// op.
        /// </summary>
        public void DebugTriggerSet(int playerIndex, int cardId, int lv, bool isGold, bool isFoil, bool isToken, int remainingSecond)
        {
            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "cardId", cardId },
                { "lv", lv },
                { "isGold", isGold },
                { "isFoil", isFoil },
                { "isToken", isToken},
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugTriggerSet, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Two-field debug payload under the DebugTriggerZoneClear op, with lock and local echo.
        /// </summary>
        public void DebugTriggerZoneClear(int playerIndex, int remainingSecond)
        {
            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugTriggerZoneClear, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Two-field debug payload; DebugCpZero sends the same fields under its own op.
        /// </summary>
        public void DebugCpMax(int playerIndex, int remainingSecond)
        {
            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugCpMax, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Two-field debug payload under the DebugCpZero op.
        /// </summary>
        public void DebugCpZero(int playerIndex, int remainingSecond)
        {
            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugCpZero, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Sent under the GameEventOps.DebugLpMax op, with the same two fields as the other
        /// single-player debug commands.
        /// </summary>
        public void DebugLPMax(int playerIndex, int remainingSecond)
        {
            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugLpMax, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Two-field debug payload under the DebugLpDamage op.
        /// </summary>
        public void DebugLpDamage(int playerIndex, int remainingSecond)
        {
            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugLpDamage, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Two-field debug payload; DebugJokerZero sends the same fields under its own op.
        /// </summary>
        public void DebugJokerMax(int playerIndex, int remainingSecond)
        {
            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugJokerMax, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// Two-field debug payload under the DebugJokerZero op.
        /// </summary>
        public void DebugJokerZero(int playerIndex, int remainingSecond)
        {
            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugJokerZero, data.ToString());
            SendMessage(gameMessage);
        }

        /// <summary>
        /// The only debug command that skips the lock; it is still echoed to the local listener.
        /// </summary>
        public void DebugTimerLock(int playerIndex, int remainingSecond)
        {
            JObject data = new JObject
            { 
                { "playerIndex", playerIndex },
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DebugTimerLock, data.ToString());
            SendMessage(gameMessage,false);
        }


        /// <summary>
        /// Includes both the sender's PlayerId and the disconnected player's number, and is sent
        /// without the lock so input is not blocked while the result is handled.
        /// </summary>
        public void DisConnectionResult(int disConnectionPlayer, int remainingSecond)
        {
            JObject data = new JObject
            { 
                { "sendPlayer", PlayerId },
                { "disConnectionPlayer", disConnectionPlayer },
                { "remainingSecond", remainingSecond }
            };

            GameMessage gameMessage = CreateGameMessage((int)GameEventOps.DisConnectionResult, data.ToString());
            SendMessage(gameMessage, false);
        }




        #endregion



    }
}
