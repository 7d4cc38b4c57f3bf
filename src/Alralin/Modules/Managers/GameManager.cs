/*
 * Exposes the current match's state and related calls through one lazily created singleton,
 * choosing per call between the GameModule backend and mock objects by the dataSource value set
 * with SetSource. When there is no current game, the read-only properties return null, false or
 * true instead of failing, so callers can poll them between games. Init builds the event listener
 * and sender pair for the chosen mode, and Cleanup releases it; MatchManager.Join calls Cleanup
 * and turns MageNetwork on before queuing. ConfirmResult must run before SendScore, because it
 * records the game id that SendScore sends and then clears.
 */
using System;
using System.Collections.Generic;
using Dortario.MageSDK.Utils;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Data.Mock;
using Alralin.Modules.Game;
using Alralin.Modules.Game.Network;
using Alralin.Modules.Interfaces;
using Alralin.Modules.MatchMaking.Data;
using Battle;
using Battle.Network;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Managers
{
    public class GameManager: IGameManager
    {
        /// <summary>
        /// The constructor is private, so the only instance is the one handed out by Instance.
        /// </summary>
        private GameManager(){}
        /// <summary>
        /// Assigned on the first read of Instance and reused on every read after that.
        /// </summary>
        private static GameManager instance = null;
        /// <summary>
        /// Every switch below reads this, so SetSource should run before any other member; until
        /// then the field holds the enum's default value.
        /// </summary>
        private DataSource dataSource;

        /// <summary>
        /// Game id captured by ConfirmResult for SendScore; empty means no confirmed game is
        /// waiting for a score, and SendScore resets it to empty after sending.
        /// </summary>
        private string lastGameId = string.Empty;
            
        /// <summary>
        /// Subscriptions pass through to GameModule's PongReceived only in Mage mode; adding or
        /// removing a handler in Mock mode or with any other source throws.
        /// </summary>
        public event EventHandler PongReceived {
            add{
                switch(dataSource){
                case DataSource.Mage:
                    GameModule.Instance.PongReceived += value;
                    break;
                case DataSource.Mock:
                    throw new Exception(this + " DataSource does not support this");
                default:
                    throw new Exception(this + " DataSource unknown");
                }
            }
            remove{
                switch(dataSource){
                case DataSource.Mage:
                    GameModule.Instance.PongReceived -= value;
                    break;
                case DataSource.Mock:
                    throw new Exception(this + " DataSource does not support this");
                default:
                    throw new Exception(this + " DataSource unknown");
                }
            }
        }
        
        public static GameManager Instance {
            get {
                if (instance == null) {
                    instance = new GameManager();
                }
                return instance;
            }
        }

        public void SetSource(DataSource source) {
            dataSource = source;
        }

        /// <summary>
        /// When false, IsMasterClient reports true in Mage mode, and Init skips the current-game
        /// check and builds NetworkEventSender/NetworkEventListener instead of the Mage pair.
        /// </summary>
        public bool MageNetwork { get; set; }

        /// <summary>
        /// Null in Mock mode and whenever Mage has no current game; otherwise the current game's
        /// Id.
        /// </summary>
        public string GameId {
            get{
                switch(dataSource){
                case DataSource.Mage:
                    if (GameModule.Instance.CurrentGame == null) {
                        return null;
                    }
                    return GameModule.Instance.CurrentGame.Id;
                case DataSource.Mock:
                    return null;
                default:
                    return null;
                }
            }
        }

        public bool IsInGame {
            get{
                switch(dataSource){
                case DataSource.Mage:
                    return GameModule.Instance.CurrentGame != null;
                case DataSource.Mock:
                    return false;
                default:
                    return false;
                }
            }
        }

        public PlayerData MyData {
            get{
                switch(dataSource){
                case DataSource.Mage:
                    if (GameModule.Instance.CurrentGame == null) {
                        return null;
                    }
                    return GameModule.Instance.CurrentGame.Self;
                case DataSource.Mock:
                    return null;
                default:
                    return null;
                }
            }
        }
        
        public PlayerData OpponentData {
            get{
                switch(dataSource){
                case DataSource.Mage:
                    if (GameModule.Instance.CurrentGame == null) {
                        return null;
                    }
                    return GameModule.Instance.CurrentGame.Opponent;
                case DataSource.Mock:
                    return null;
                default:
                    return null;
                }
            }
        }

        public bool IsCpu {
            get{
                switch(dataSource){
                case DataSource.Mage:
                    if (GameModule.Instance.CurrentGame == null) {
                        return false;
                    }
                    return GameModule.Instance.CurrentGame.IsCpu;
                case DataSource.Mock:
                    return false;
                default:
                    return false;
                }
            }
        }

        /// <summary>
        /// Mage mode reports master unless the game is networked, has a current game and is not
        /// against the CPU; only then does the game's IsMasterPlayer decide. Example: MageNetwork
        /// true and a non-CPU game with IsMasterPlayer false gives false, while every other path
        /// returns true.
        /// </summary>
        public bool IsMasterClient {
            get {
                switch(dataSource){
                case DataSource.Mage:
                    if (!MageNetwork) {
                        return true;
                    }
                    if (GameModule.Instance.CurrentGame == null) {
                        return true;
                    }
                    if (GameModule.Instance.CurrentGame.IsCpu) {
                        return true;
                    }
                    return GameModule.Instance.CurrentGame.IsMasterPlayer;
                case DataSource.Mock:
                    return true;
                default:
                    return true;
                }
            }
        }

        /// <summary>
        /// Mock mode builds a new MockGameResult on each read, so two reads never return the same
        /// object.
        /// </summary>
        public IGameResult GameResult {
            get{
                switch(dataSource){
                case DataSource.Mage:
                    return GameModule.Instance.GameResult;
                case DataSource.Mock:
                    return new MockGameResult();
                default:
                    return null;
                }
            }
        }
        
        /// <summary>
        /// Only Mage is handled, so Mock also falls into the default branch and throws, unlike the
        /// callback-based methods below.
        /// </summary>
        public void Ping(Action<Exception> callback){
            switch(dataSource){
            case DataSource.Mage:
                Singleton<GameModule>.Instance.Ping(callback);
                break;
            default:
                throw new Exception(this + "Data source unknown");
            }
        }

        /// <summary>
        /// Set by Init and nulled by Cleanup; ConfirmResult reads its History to send the replay.
        /// </summary>
        public IEventListener EventListener { get; private set; }
        
        public IEventSender EventSender { get; private set; }
        
        /// <summary>
        /// Call after SetSource and, for a networked Mage match, after a current game exists;
        /// otherwise it throws.
        /// </summary>
        public void Init() {
            switch(dataSource){
            case DataSource.Mock:
                EventSender = new MockEventSender();
                EventListener = new MockEventListener();
                break;
            case DataSource.Mage:
                if (!MageNetwork) {
                    Log.Warning("Instance is local Game calling Init function"); 
                    EventSender = new NetworkEventSender();
                    EventListener = new NetworkEventListener();
                    return;
                }
                if (GameModule.Instance.CurrentGame == null) {
                   throw new Exception("No Current Game!"); 
                }
                // The listener is built first because the sender's constructor receives it.
                EventListener = new MageEventListener();
                // The sender also gets this player's turn value from BattleContext's own user
                // data, cast to int.
                EventSender = new MageEventSender((int)SingletonMonoBehaviour<BattleContext>.Instance.UserDataSelf.Param.turn, EventListener);
                break;
            default:
                throw new Exception(this + "Data source unknown");
            }
        }
            
        // -- These functions are for the MageSDK only
        public void ConfirmResult(bool me, bool op, int rounds, Action<Exception> callback){
            switch(dataSource){
            case DataSource.Mage:
                // A missing game is reported through the callback rather than thrown.
                if (GameModule.Instance.CurrentGame == null) {
                    callback.Invoke(new Exception("No Current Game!"));
                    return;
                }
                // Stored so a later SendScore can target this game even after CurrentGame changes
                // or is cleared.
                lastGameId = GameModule.Instance.CurrentGame.Id;
                List<Replay.Data.ReplayHistory> history = null;
                // Falls back to an empty list when Init never ran, Cleanup dropped the listener,
                // or the listener has no history, so GameModule always receives a non-null
                // history.
                if(EventListener != null && EventListener.History != null){
                    history = EventListener.History;
                }else{
                    history = new List<Replay.Data.ReplayHistory>();
                }
                GameModule.Instance.ConfirmResult(me, op, history, rounds, callback);
                break; 
            case DataSource.Mock:
                callback.Invoke (null);
                break;
            default:
                callback.Invoke(new Exception("Confirm Result not supported by data source: " + dataSource));
                break;
            }
        }
            
        // -- These functions are for the MageSDK only
        public void SendScore(string gameType, IGameScore gameScore, Action<Exception> callback){
            switch(dataSource){
            case DataSource.Mage:
                // Without an earlier Mage ConfirmResult, or after the score was already sent, the
                // id is empty and the failure goes to the callback.
                if(string.IsNullOrEmpty(lastGameId)){
                    callback.Invoke(new Exception("No Game to update"));
                    break;
                }
                GameModule.Instance.SendScore(lastGameId, gameType, gameScore, callback);
                // Cleared once the request is handed to GameModule, whatever its outcome, so each
                // ConfirmResult allows one SendScore.
                lastGameId = string.Empty;
                break; 
            case DataSource.Mock:
                callback.Invoke (null);
                break;
            default:
                callback.Invoke(new Exception("Confirm Result not supported by data source: " + dataSource));
                break;
            }
        }
        
        public void StartCpuGame(int deckId, Action<Exception> callback) {
            switch(dataSource){
            case DataSource.Mage:
                GameModule.Instance.StartCpuGame(deckId, callback);
                break; 
            case DataSource.Mock:
                callback.Invoke (null);
                break;
            default:
                callback.Invoke(new Exception("Start CPU Game not supported by data source: " + dataSource));
                break;
            }
        }

        /// <summary>
        /// The null checks let Cleanup run before Init or twice in a row; both references are
        /// dropped so the next Init starts fresh.
        /// </summary>
        public void Cleanup() {
            if (EventListener != null) {
                EventListener.CleanUpEvents();
            }
            if (EventSender != null) {
                EventSender.CleanUpEvents();
            }
            EventListener = null;
            EventSender = null;
        }

        /// <summary>
        /// This label, not the class name, prefixes the exception and log messages built with this
        /// + "...".
        /// </summary>
        public override string ToString(){
            return string.Format("[GameNetworkManager]");
        }
    }
}
