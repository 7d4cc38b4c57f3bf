/*
 * Drives one player's matchmaking through a lazily created singleton. Join puts the player in the
 * queue, or tries a ranked CPU match first. PostJoin either hands off to a CPU game or starts
 * widening the search, and ScheduleExpand adds one search group per timer tick until none remain,
 * then arms a randomized forced-CPU timer. A GameCreated from the server starts a 10-second
 * handshake timer; an accept inside that window raises GameAccepted, while an error or timeout
 * raises GameAcceptError. The queued flag lives in MatchMakingModule.AcceptMatchRequest, and the
 * private handlers stay subscribed only from Join until the round ends.
 */
using System;
using System.Collections.Generic;
using Dortario.Utils.Logger;
using Dortario.Utils;
using Dortario.MageSDK.Utils;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Interfaces;
using Alralin.Modules.Game;
using Alralin.Modules.MatchMaking;
using Alralin.Modules.MatchMaking.Data;
using Alralin.Modules.Data.Mock;
using Battle;

namespace Alralin.Modules.Managers
{
    public class MatchManager: IMatchManager
    {
        private MatchManager(){}
        private static MatchManager instance = null; 
        /// <summary>
        /// Remembered from Join so that Expand steps and ScheduleRejoin reuse the same battle type
        /// and deck.
        /// </summary>
        private BattleType battleType;
        private int deckId;
        private DataSource dataSource;

        /// <summary>
        /// Seconds between search expansions, read from the server's Behavior.Expansion; 0 when it
        /// could not be read.
        /// </summary>
        private float expandDelay;
        /// <summary>
        /// Groups not yet added to the search; ScheduleExpand takes them from the front and
        /// switches to the forced-CPU timer once the list is null or empty.
        /// </summary>
        private List<string> expandGroups;
        private Task expandTimer;
        private Task forceCPUTimer;
        /// <summary>
        /// Seconds a created game has to be accepted; used both as the handshake timer length and
        /// as the window checked in OnGameAccepted.
        /// </summary>
        private int handshakeCompleteTimeout = 10;
        /// <summary>
        /// realtimeSinceStartup at the last Join; ScheduleExpand subtracts it so the forced-CPU
        /// delay counts from joining.
        /// </summary>
        private float joinTime;
        /// <summary>
        /// Non-null while a created game awaits acceptance, which is what makes Cancel refuse.
        /// </summary>
        private Task handshakeTimer;
        /// <summary>
        /// Start time of the latest handshake, compared against in OnGameAccepted.
        /// </summary>
        private DateTime handshakeCreatedAt = DateTime.Now;

        public event EventHandler GameAccepted;
        public event EventHandler GameAcceptError;
        public event EventHandler GameToCpu;
        /// <summary>
        /// Raised on each Join that passes the already-queued check, before the server request is
        /// made.
        /// </summary>
        public event EventHandler QueueJoined;
        /// <summary>
        /// Raised when the forced-CPU timer in ScheduleExpand runs out; that timer is armed only if
        /// this event has a subscriber.
        /// </summary>
        public event EventHandler ForceCPU;

        /// <summary>
        /// GameError and GameAccept are private wrappers, so only RegisterEvents and
        /// DeregisterEvents attach the manager's own handlers to these module events.
        /// </summary>
        event EventHandler GameError{
            add{
                MatchMakingModule.Instance.GameQueueError += value;
            }
            remove{
                MatchMakingModule.Instance.GameQueueError -= value;
            }
        }
        /// <summary>
        /// Outside handlers added here go straight onto MatchMakingModule.GameCreated, alongside
        /// OnGameCreated.
        /// </summary>
        public event EventHandler GameCreated{
            add{
                MatchMakingModule.Instance.GameCreated += value;
            }
            remove{
                MatchMakingModule.Instance.GameCreated -= value;
            }
        }
        event EventHandler GameAccept{
            add{
                MatchMakingModule.Instance.GameAccepted += value;
            }
            remove{
                MatchMakingModule.Instance.GameAccepted -= value;
            }
        }
        public event EventHandler GameNoContest{
            add{
                MatchMakingModule.Instance.GameNoContest += value;
            }
            remove{
                MatchMakingModule.Instance.GameNoContest -= value;
            }
        }
        public event EventHandler GameNoContestError{
            add{
                MatchMakingModule.Instance.GameNoContestError += value;
            }
            remove{
                MatchMakingModule.Instance.GameNoContestError -= value;
            }
        }

        public static MatchManager Instance{
            get{
                if (instance == null) {
                    instance = new MatchManager();
                }
                return instance;
            }
        }

        public void SetSource(DataSource source){
            dataSource = source;
        }

        /// <summary>
        /// The flag is stored in MatchMakingModule, not in this class, so both read the same value.
        /// </summary>
        private bool IsQueued {
            get {
                return MatchMakingModule.Instance.AcceptMatchRequest;
            } set {
                MatchMakingModule.Instance.AcceptMatchRequest = value;
            }
        }

        /// <summary>
        /// A second Join while queued reports success and does nothing. Otherwise it stops timers
        /// left from an earlier round, records the join time and choices, resets GameManager and
        /// subscribes the handlers before the request, so an early GameCreated is not missed.
        /// </summary>
        public void Join(BattleType type, int deckId, bool forceCPU, Action<Exception> callback){
            if (IsQueued) {
                Log.Warning (this + " can't Join, this player is already in a queue");
                callback.Invoke (null);
                return;
            }
            
            if (expandTimer != null) {
                expandTimer.Stop ();
                expandTimer = null;
            }
            if (forceCPUTimer != null) {
                forceCPUTimer.Stop ();
                forceCPUTimer = null;
            }
            joinTime = UnityEngine.Time.realtimeSinceStartup;

            Log.Info (this + " Join " + type + " : " + deckId);
            
            battleType = type;
            this.deckId = deckId;
            IsQueued = true;

            if (QueueJoined != null) {
                QueueJoined (this, EventArgs.Empty);
            }

            // Drops any listener and sender from the previous game and marks the next game as
            // networked, which changes GameManager.IsMasterClient and Init.
            GameManager.Instance.Cleanup();
            GameManager.Instance.MageNetwork = true;
            RegisterEvents();
            
            switch(dataSource){
            case DataSource.Mage:
                GameModule.Instance.CleanupCurrentGame();

                // An error leaves the queue and is passed on, so the caller can rejoin.
                Action<MatchingResult, Exception> gameJoin = (MatchingResult result, Exception error) => {
                    if (error != null) {
                        Log.Error (error);
                        IsQueued = false;
                        DeregisterEvents ();
                        callback (error);
                        return;
                    }
                    if (result == null) {
                        Log.Info ("No result");
                        callback (null);
                        return;
                    }
                    PostJoin(result);
                    callback (null);
                };

                // With forceCPU a ranked CPU match is tried first; if that call errors, the
                // regular queue is joined with the same gameJoin handler.
                if (forceCPU) {
                    MatchMakingModule.Instance.RankedCPU (deckId, (MatchingResult result, Exception error) => {
                        if (error != null) {
                            MatchMakingModule.Instance.Queue(type.ToString().ToLowerInvariant(), deckId, gameJoin);
                            return;
                        }
                        if (result == null) {
                            Log.Info ("No result");
                            callback (null);
                            return;
                        }
                        PostJoin(result);
                        callback (null);
                    });
                } else {
                    MatchMakingModule.Instance.Queue(type.ToString().ToLowerInvariant(), deckId, gameJoin);
                }
                break;
            default:
                throw new Exception(this + " DataSource unknown");
            }
        }

        /// <summary>
        /// A CPU result ends the queue round and raises GameToCpu. A human search without Behavior
        /// data stops here, with neither expansion nor a forced-CPU timer.
        /// </summary>
        void PostJoin(MatchingResult result){
            if (result.IsCpu) {
                IsQueued = false;
                DeregisterEvents ();
                if (GameToCpu != null) {
                    GameToCpu (this, EventArgs.Empty);
                }
            } else {
                if (result.Behavior == null) {
                    Log.Info("No behavior and is not cpu");
                    return;
                }

                // Any failure reading Expansion, such as a null Expansion, leaves no groups, which
                // sends ScheduleExpand straight to the forced-CPU path.
                try {
                    expandDelay = result.Behavior.Expansion.Time;
                    expandGroups = result.Behavior.Expansion.Groups;
                } catch {
                    expandDelay = 0;
                    expandGroups = null;
                }
                ScheduleExpand ();
            }
        }

        /// <summary>
        /// One expansion step per call: when the timer runs out, the first remaining group is
        /// removed and sent to the server, and the callback schedules the next step.
        /// </summary>
        public void ScheduleExpand(){
            if (expandGroups == null || expandGroups.Count == 0) {
                Log.Warning ("Can't expand the search");
                if (ForceCPU != null) {
                    float now = UnityEngine.Time.realtimeSinceStartup;
                    // Remaining time up to 55 s after Join, shortened by a random 0–15 s and
                    // floored at 5 s. Example: joined 10 s ago with a random 5 gives 55 − 10 − 5 =
                    // 40 s; joined 50 s ago with a random 12 gives −7, raised to 5.
                    float timeout = 55f - (now - joinTime) - UnityEngine.Random.Range(0f, 15f);
                    
                    if(timeout < 5f){
                        timeout = 5;
                    }
                    forceCPUTimer = new TimerTask (timeout);
                    forceCPUTimer.Finished += (bool manual) => {
                        // A manual finish is ignored, so only a timer that runs out raises
                        // ForceCPU.
                        if (manual) {
                            return;
                        }
                        if (ForceCPU != null) {
                            ForceCPU (this, EventArgs.Empty);
                        }
                    };
                    forceCPUTimer.Start ();
                }
                return;
            }
            Log.Info ("[MatchManager] Expand the search in " + expandDelay + " s.");
            // The local keeps this round's task for the identity check in the Expand callback.
            Task timer = expandTimer = new TimerTask(expandDelay);
            expandTimer.Finished += (bool manual) => {
                if (manual) {
                    return;
                }
                // One group is sent per step and removed from the list. Example: groups [a, b]
                // expand to a, then b, and the next call finds the list empty and arms the
                // forced-CPU timer.
                List<string> nextGroup = new List<string>{ expandGroups[0] };
                expandGroups.RemoveAt(0);
                Expand(battleType, deckId, nextGroup, (Exception error) => {
                    if (error != null) {
                        Log.Info(error);
                    }
                    Log.Info ("[MatchManager] Expanded to group : " + nextGroup[0]);
                    // Reschedules even after an Expand error, so one failed group does not end the
                    // cycle, but only while this round's timer is still the current one (Cancel, a
                    // created game, a game error and a new Join stop or replace it).
                    if (expandTimer == timer) {
                        ScheduleExpand();
                    }
                });
            };
            expandTimer.Start();
        }
        
        /// <summary>
        /// Only the Mage source is handled and any other throws; the battle type is sent as its
        /// lowercase name, as in Join.
        /// </summary>
        public void Expand(BattleType type, int deckId, List<string> groups, Action<Exception> callback){
            switch(dataSource){
            case DataSource.Mage:
                MatchMakingModule.Instance.Expand(type.ToString().ToLowerInvariant(), deckId, groups, callback);
                break;
            default:
                throw new Exception(this + " DataSource unknown");
            }
        }

        /// <summary>
        /// Not being queued counts as success. Once a game was created and its handshake timer is
        /// running, cancelling is refused.
        /// </summary>
        public void Cancel(Action<Exception> callback){
            if (!IsQueued) {
                Log.Warning (this + " can't Cancel, this player is not in a queue");
                callback.Invoke (null);
                return;
            }

            if (handshakeTimer != null) {
                callback.Invoke (new Exception("already accepted a game, can't cancel anymore"));
                return;
            }

            if (expandTimer != null) {
                expandTimer.Stop ();
                expandTimer = null;
            }

            if (forceCPUTimer != null) {
                forceCPUTimer.Stop ();
                forceCPUTimer = null;
            }

            Log.Info (this + " Cancel");

            // Local state and handlers are dropped before the server cancel, so a late GameCreated
            // no longer reaches OnGameCreated.
            IsQueued = false;
            DeregisterEvents ();
            switch(dataSource){
            case DataSource.Mage:
                MatchMakingModule.Instance.Cancel(callback);
                break;
            default:
                throw new Exception(this + " DataSource unknown");
            }
        }
        
        /// <summary>
        /// Waits 0.5 s before rejoining with the previous battle type and deck. Unlike Cancel, it
        /// stops only the handshake timer (Join stops the others) and sends no server cancel.
        /// </summary>
        public void ScheduleRejoin(bool forceCPU, Action<Exception> callback){
            IsQueued = false;
            DeregisterEvents ();
            if (handshakeTimer != null) {
                handshakeTimer.Stop();
                handshakeTimer = null;
            }

            // The rejoin reads battleType and deckId when the delay ends, and a manual finish
            // skips it.
            Task delayRejoin = new TimerTask (0.5f);
            delayRejoin.Finished += (bool manual) => {
                if(!manual){
                    Join (battleType, deckId, forceCPU, callback);
                }
            };
            delayRejoin.Start();
        }
        
        /// <summary>
        /// Handlers are attached through the wrapper events, which put them on MatchMakingModule;
        /// DeregisterEvents removes the same three when a round ends.
        /// </summary>
        private void RegisterEvents() {
            Log.Info ("MatchMaking -> RegisterEvents");
            GameCreated += OnGameCreated;
            GameAccept += OnGameAccepted;
            GameError += OnGameError;
        }
        
        private void DeregisterEvents() {
            Log.Info ("MatchMaking -> DeregisterEvents");
            GameCreated -= OnGameCreated;
            GameAccept -= OnGameAccepted;
            GameError -= OnGameError;
        }

        /// <summary>
        /// A created game replaces any running search: the expansion and forced-CPU timers stop,
        /// and a fresh handshake timer of handshakeCompleteTimeout seconds starts.
        /// </summary>
        private void OnGameCreated(object sender, EventArgs args){
            if (expandTimer != null) {
                expandTimer.Stop ();
                expandTimer = null;
            }
            if (forceCPUTimer != null) {
                forceCPUTimer.Stop ();
                forceCPUTimer = null;
            }
            if (handshakeTimer != null) {
                handshakeTimer.Stop();
                handshakeTimer = null;
            }

            handshakeTimer = new TimerTask (handshakeCompleteTimeout);
            handshakeTimer.Finished += OnAcceptTimeout;
            handshakeTimer.Start ();
            handshakeCreatedAt = DateTime.Now;
            Log.Info ("[MatchManager] OnGameCreated ", handshakeTimer);
        }
        
        private void OnGameAccepted(object sender, EventArgs args){
            // An accept arriving more than handshakeCompleteTimeout seconds after the last
            // GameCreated is ignored. Example: created at t and accepted at t + 11 s gives t + 10
            // s < t + 11 s, so the accept is dropped.
            if (handshakeCreatedAt.AddSeconds (handshakeCompleteTimeout) < DateTime.Now) {
                Log.Info ("[MatchManager] OnGameAccepted outside timer!", handshakeTimer);
                return;
            }
            Log.Info ("[MatchManager] OnGameAccepted ", handshakeTimer);
            if (handshakeTimer != null) {
                handshakeTimer.Stop();
                handshakeTimer = null;
            }

            // Handlers are removed and the queue flag cleared before GameAccepted is raised with
            // the module's sender and args.
            DeregisterEvents ();
            IsQueued = false;
            if (GameAccepted != null) {
                GameAccepted (sender, args);
            }
        }
        
        /// <summary>
        /// Ends the round completely: all three timers stop, the handlers are removed and the queue
        /// flag is cleared.
        /// </summary>
        private void OnGameError(object sender, EventArgs e){
            Log.Info ("[MatchManager] OnGameError", handshakeTimer);
            if (expandTimer != null) {
                expandTimer.Stop ();
                expandTimer = null;
            }
            if (forceCPUTimer != null) {
                forceCPUTimer.Stop ();
                forceCPUTimer = null;
            }
            if (handshakeTimer != null) {
                handshakeTimer.Stop();
                handshakeTimer = null;
            }
            
            DeregisterEvents ();
            IsQueued = false;

            // Something went wrong, let's tell the developer so they can figure it out
            if (GameAcceptError != null) {
                GameAcceptError (this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reached when the handshake timer runs out without being stopped. Unlike OnGameError, it
        /// does not clear IsQueued; ScheduleRejoin clears it before rejoining.
        /// </summary>
        private void OnAcceptTimeout(bool manual) {
            if (manual) {
                return;
            }

            Log.Info ("[MatchManager] OnAcceptTimeout", handshakeTimer);
            handshakeTimer = null;
            DeregisterEvents ();

            // The player took longer than X seconds to respond, let's tell the developer so they can figure it out
            if (GameAcceptError != null) {
                GameAcceptError (this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Forwards the reason code unchanged to MatchMakingModule, with no data-source check.
        /// </summary>
        public void NoContest(int reason){
            MatchMakingModule.Instance.NoContest (reason);
        }

        public override string ToString(){
            return "[MatchManager]";
        }
    }
}
