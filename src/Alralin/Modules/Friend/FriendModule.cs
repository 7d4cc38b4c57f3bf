/*
 * Keeps a client-side copy of the player's friends, outgoing requests, incoming invitations and
 * friend battle challenges, and keeps it in step with the server through commands and pushed
 * events. Setup waits for each "session.set" event, clears every list, loads the full snapshot
 * with the "list" command and only then subscribes the push handlers, so pushed changes never land
 * in lists that are about to be replaced. Command methods send a request and, on success, apply
 * the same private add and delete helpers the push handlers use, so both paths deduplicate by
 * UserId and raise the same change events. Battle challenges are tracked by BattleId in a sent
 * list and a received list, and AcceptedBattleId marks the one battle that has been accepted but
 * has not yet started or been cancelled.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Friend.Data;
using Alralin.Modules.MatchMaking.Data;
using Newtonsoft.Json.Linq;
using Dortario.MageSDK.MageClient;
using Dortario.Utils.ExtensionMethods;
using Dortario.Utils.Logger;

#endregion

namespace Alralin.Modules.Friend
{
    /// <summary>
    /// Lists and handlers are created per session inside Setup, so Friends, Requests, Invitations
    /// and both battle lists stay null until the first "session.set" event arrives.
    /// </summary>
    public class FriendModule : Module<FriendModule>
    {
        /// <summary>
        /// The three list events carry the affected UserId and whether it was added or removed,
        /// never the full list.
        /// </summary>
        public event EventHandler<FriendChangedArgs> FriendsListChanged;
        public event EventHandler<FriendChangedArgs> RequestListChanged;
        public event EventHandler<FriendChangedArgs> InvitationListChanged;
        public event EventHandler<FriendBattleRequestArgs> ReceivedBattleRequest;
        public event EventHandler BattleAccepted;
        public event EventHandler BattleStarted;
        public event EventHandler BattleCanceled;

        /// <summary>
        /// Filled from the FriendId field of the "list" result, so it is only set once the module
        /// reaches ModuleState.Ready.
        /// </summary>
        public string MyFriendId { get; private set; }

        public List<IFriend> Friends { get; private set; }
        public List<IFriend> Requests { get; private set; }
        public List<IFriend> Invitations { get; private set; }

        /// <summary>
        /// Challenges pushed to us by other players; entries are removed when the battle is
        /// accepted or cancelled.
        /// </summary>
        public List<FriendBattleRequest> FriendBattleRequestReceived { get; private set; }
        public List<FriendBattleRequest> FriendBattleRequestSent { get; private set; }

        /// <summary>
        /// Non-null only between a matching "friend.battle.accept" and either the game start or a
        /// cancel; while it is set, any further accepted battle is cancelled back to the server.
        /// </summary>
        public string AcceptedBattleId { get; private set; }

        protected override string CommandPrefix { get { return "friend"; } }
        /// <summary>
        /// Every command name passed to Command in this class appears in this list.
        /// </summary>
        protected override List<string> Commands
        {
            get
            {
                return new List<string>
                {
                    "request", "accept", "reject", "block", "cancel", "unfriend", 
                    "list", "getDetailsByFriendId", "getDetailsByUserId", "getBonus",
                    "battleRequest", "battleAccept", "battleCancel", "battleSetDeck", "message"
                };
            }
        }

        /// <summary>
        /// Moves Waiting, then Session when a session is set, then Ready once the friend list has
        /// loaded; a failed load leaves it at Session.
        /// </summary>
        private ModuleState state;
        public ModuleState State { get { return state; } }

        /// <summary>
        /// The callback runs right after the subscription is made, before any session exists, so it
        /// does not signal that friend data is loaded; callers must check State or wait for events.
        /// </summary>
        public void Setup(Action<Exception> callback)
        {
            state = ModuleState.Waiting;

            // Runs again on every session set, rebuilding all state for that session.
            Mage.EventManager.On("session.set", (sender, session) =>
            {
                state = ModuleState.Session;

                // New list instances replace the old ones, so anything still holding the previous
                // lists keeps stale data.
                Friends = new List<IFriend>();
                Requests = new List<IFriend>();
                Invitations = new List<IFriend>();

                // Removing the push handlers before the reload means a second session does not add
                // a second copy of each handler, and no push arrives while the lists are empty.
                DeregisterMessageStream();

                FriendBattleRequestReceived = new List<FriendBattleRequest>();
                FriendBattleRequestSent = new List<FriendBattleRequest>();

                // On failure the error is only logged; handlers stay unsubscribed and State stays
                // at Session.
                ListFriends((friends, error) =>
                {
                    if (error != null)
                    {
                        Log.Error(error);
                        return;
                    }

                    // Handlers are attached only after the snapshot arrives, so later pushes apply
                    // on top of complete lists.
                    RegisterMessageStream();

                    MyFriendId = friends.FriendId;

                    foreach (var frnd in friends.Friends)
                    {
                        Log.Info(string.Format(this + "Friend -> '{0}'", frnd.Name));

                        Friends.Add(frnd);
                    }

                    foreach (var request in friends.Requests)
                    {
                        Log.Info(string.Format(this + "Friend Request -> '{0}'", request.Name));

                        Requests.Add(request);
                    }

                    foreach (var invitation in friends.Invitations)
                    {
                        Log.Info(string.Format(this + "Friend Invitations -> '{0}'", invitation.Name));

                        Invitations.Add(invitation);
                    }

                    Log.Debug(this + " Setup finished");

                    // Set last, so Ready means lists, MyFriendId and handlers are all in place.
                    state = ModuleState.Ready;
                });
            });

            // Reached synchronously whether or not a session ever arrives.
            callback(null);
        }

        /// <summary>
        /// Each handler passes an event payload to the matching private add or delete helper;
        /// "game.created" is shared with other game types and filtered in BattleStart.
        /// </summary>
        public void RegisterMessageStream()
        {
            Mage.EventManager.On("friend.request.add", UpdateFriendInvitationListAdd);
            Mage.EventManager.On("friend.request.del", UpdateFriendPendingListsDel);
            Mage.EventManager.On("friend.list.add", UpdateFriendListAdd);
            Mage.EventManager.On("friend.list.del", UpdateFriendListDel);
            Mage.EventManager.On("friend.battle.request", BattleRequestReceived);
            Mage.EventManager.On("friend.battle.accept", BattleAccept);
            Mage.EventManager.On("friend.battle.cancel", BattleCancel);
            Mage.EventManager.On("game.created", BattleStart);
        }

        /// <summary>
        /// Must name the same handler methods as RegisterMessageStream so that each Off matches the
        /// earlier On.
        /// </summary>
        public void DeregisterMessageStream()
        {
            Mage.EventManager.Off("friend.request.add", UpdateFriendInvitationListAdd);
            Mage.EventManager.Off("friend.request.del", UpdateFriendPendingListsDel);
            Mage.EventManager.Off("friend.list.add", UpdateFriendListAdd);
            Mage.EventManager.Off("friend.list.del", UpdateFriendListDel);
            Mage.EventManager.Off("friend.battle.request", BattleRequestReceived);
            Mage.EventManager.Off("friend.battle.accept", BattleAccept);
            Mage.EventManager.Off("friend.battle.cancel", BattleCancel);
            Mage.EventManager.Off("game.created", BattleStart);
        }

        #region event update methods

        /// <summary>
        /// A "friend.request.add" push is another player's request to us, so it goes into
        /// Invitations, not Requests.
        /// </summary>
        private void UpdateFriendInvitationListAdd(object sender, JToken json)
        {
            Log.Info(string.Format(this + "Invitation Add -> '{0}'", json));
            IFriend request = json.ToObject<FriendData>();
            AddFriendInvitation(request);
        }

        /// <summary>
        /// The payload is a bare user id; it is removed from whichever pending list holds it,
        /// invitation or request.
        /// </summary>
        private void UpdateFriendPendingListsDel(object sender, JToken json)
        {
            Log.Info(string.Format(this + "PendingDel -> '{0}'", json));
            string userId = json.ToString();
            DelPendingFriend(userId);
        }

        private void UpdateFriendListAdd(object sender, JToken json)
        {
            Log.Info(string.Format(this + "Update List Add -> '{0}'", json));
            IFriend request = json.ToObject<FriendData>();
            AddFriend(request);
        }

        private void UpdateFriendListDel(object sender, JToken json)
        {
            Log.Info(string.Format(this + "Update List Del -> '{0}'", json));
            string userId = json.ToString();
            DelFriend(userId);
        }

        /// <summary>
        /// Only SendFriendRequest calls this, with the server's reply; a UserId already in Requests
        /// is ignored without raising an event.
        /// </summary>
        private void AddFriendRequest(IFriend request)
        {
            // Just to be sure check if userId is already in requestlist
            foreach (IFriend friendrequest in Requests)
            {
                if (friendrequest.UserId == request.UserId)
                    return;
            }

            Requests.Add(request);

            if (RequestListChanged != null)
                RequestListChanged(this, new FriendChangedArgs(request.UserId, FriendChangeType.Added));
        }

        /// <summary>
        /// Deduplicates by UserId so a repeated push does not add a second entry or a second Added
        /// event.
        /// </summary>
        private void AddFriendInvitation(IFriend request)
        {
            // Just to be sure check if userId is already in invitation list
            foreach (IFriend friendInvitation in Invitations)
            {
                if (friendInvitation.UserId == request.UserId)
                    return;
            }

            Invitations.Add(request);

            if (InvitationListChanged != null)
                InvitationListChanged(this, new FriendChangedArgs(request.UserId, FriendChangeType.Added));
        }

        /// <summary>
        /// Checks both pending lists because the same delete serves incoming invitations and
        /// outgoing requests; for example, deleting user "u1" that sits only in Requests removes it
        /// there and raises only RequestListChanged.
        /// </summary>
        private void DelPendingFriend(string userId)
        {
            IFriend registeredInvitation = null;
            foreach (IFriend invitation in Invitations)
            {
                if (invitation.UserId != userId)
                    continue;

                registeredInvitation = invitation;
                break;
            }

            // The event fires only when something was actually removed.
            if (registeredInvitation != null)
            {
                Invitations.Remove(registeredInvitation);

                if (InvitationListChanged != null)
                    InvitationListChanged(this, new FriendChangedArgs(registeredInvitation.UserId, FriendChangeType.Removed));
            }

            IFriend registeredRequest = null;
            foreach (IFriend request in Requests)
            {
                if (request.UserId != userId)
                    continue;

                registeredRequest = request;
                break;
            }

            if (registeredRequest != null)
            {
                Requests.Remove(registeredRequest);

                if (RequestListChanged != null)
                    RequestListChanged(this, new FriendChangedArgs(registeredRequest.UserId, FriendChangeType.Removed));
            }
        }

        /// <summary>
        /// Shared by the "friend.list.add" push and AcceptFriendRequest, so a friend added both
        /// ways ends up in the list once and raises one event.
        /// </summary>
        private void AddFriend(IFriend friend)
        {
            // Check if userId is already in friendlist
            foreach (IFriend friends in Friends)
            {
                if (friends.UserId == friend.UserId)
                    return;
            }

            Friends.Add(friend);

            if (FriendsListChanged != null)
                FriendsListChanged(this, new FriendChangedArgs(friend.UserId, FriendChangeType.Added));
        }

        /// <summary>
        /// Unlike DelPendingFriend, FriendsListChanged is raised with Removed even when no friend
        /// matched; List.Remove with null then simply returns false.
        /// </summary>
        private void DelFriend(string userId)
        {
            IFriend registeredFriend = null;
            foreach (IFriend friend in Friends)
            {
                if (friend.UserId != userId)
                    continue;

                registeredFriend = friend;
                break;
            }

            Friends.Remove(registeredFriend);

            if (FriendsListChanged != null)
                FriendsListChanged(this, new FriendChangedArgs(userId, FriendChangeType.Removed));
        }

        #endregion

        #region FriendBattle event

        /// <summary>
        /// The payload is read into FriendBattleRequestArgs, which is both stored, wrapped in a
        /// FriendBattleRequest, and passed as the event argument.
        /// </summary>
        private void BattleRequestReceived(object sender, JToken data)
        {
            var battleData = data.ToObject<FriendBattleRequestArgs>();
            
            FriendBattleRequestReceived.Add(new FriendBattleRequest(battleData));

            Log.Info(this + " BattleRequestReceived " + ToString(true), battleData);

            if (ReceivedBattleRequest != null)
                ReceivedBattleRequest.Invoke(this, battleData);
        }

        /// <summary>
        /// Handles acceptance by either side, since both come through this push.
        /// </summary>
        private void BattleAccept(object sender, JToken data)
        {
            Log.Info(this + " Battle Accepted: ", data);

            // Only one accepted battle is kept; a second acceptance is answered with a
            // battleCancel command for the new id, and a failure of that cancel is only logged.
            if (AcceptedBattleId != null)
            {
                Log.Info(this + " Can't accept Battle " + data + ", already in " + AcceptedBattleId);
                CancelBattleRequest(data.ToString(), error =>
                {
                    if (error == null)
                        return;

                    Log.Error(error);
                });
                return;
            }

            // battle or request accepted by us or the friend player, same source of information to handle
            Log.Info(this + " BattleAccept " + ToString(true), data);

            // The payload is the battle id; for id "b7" found in the sent list and not in the
            // received list, request is that sent entry, it is removed from the sent list and
            // AcceptedBattleId becomes "b7".
            var sent = FriendBattleRequestSent.FirstOrDefault(x => x.BattleId == data.ToString());
            var received = FriendBattleRequestReceived.FirstOrDefault(x => x.BattleId == data.ToString());

            // A sent entry wins over a received one with the same id; both are removed below
            // either way.
            var request = sent ?? received;
            if (request == null)
            {
                Log.Info(this + " BattleId does not match accept data: ", data);
                return;
            }

            if (sent != null)
                FriendBattleRequestSent.Remove(sent);

            if (received != null)
                FriendBattleRequestReceived.Remove(received);

            // Set before BattleAccepted fires, so handlers can read the accepted id.
            AcceptedBattleId = request.BattleId;
            Log.Info(this + " FriendBattle Accepted, Emit Event ", AcceptedBattleId);
            if (BattleAccepted != null)
                BattleAccepted(this, EventArgs.Empty);
        }

        /// <summary>
        /// Handles a cancel push in three cases: a pending challenge is dropped, an already
        /// accepted battle is cleared, or an unknown id is ignored without raising BattleCanceled.
        /// </summary>
        private void BattleCancel(object sender, JToken data)
        {
            Log.Info(this + " BattleCancel " + ToString(true));

            var sent = FriendBattleRequestSent.FirstOrDefault(x => x.BattleId == data.ToString());
            var received = FriendBattleRequestReceived.FirstOrDefault(x => x.BattleId == data.ToString());

            // When the cancelled id was pending, AcceptedBattleId is cleared only if it equals
            // that id; a different accepted battle stays set and is logged as a warning.
            if (sent != null || received != null)
            {
                if (sent != null)
                    FriendBattleRequestSent.Remove(sent);

                if (received != null)
                    FriendBattleRequestReceived.Remove(received);

                if (AcceptedBattleId == data.ToString())
                    AcceptedBattleId = null;
                else if (AcceptedBattleId != null)
                    UnityEngine.Debug.LogWarning(string.Format("{0} / {1}", AcceptedBattleId, data.ToString()));
            }
            else if (AcceptedBattleId == data.ToString())
            {
                // The challenge was already removed from both lists when it was accepted, so the
                // only state left to clear is AcceptedBattleId.
                Log.Info(this + " BattleRequest with BattleId is cancelled after being accepted", data);
                AcceptedBattleId = null;
            }
            else
            {
                // Returning here keeps BattleCanceled from firing for ids this module never
                // tracked.
                Log.Warning(this + " battle request is unknow : " + data);
                return;
            }

            Log.Info(this + " Battle Cancelled " + ToString(true));

            if (BattleCanceled != null)
                BattleCanceled(this, EventArgs.Empty);
        }

        /// <summary>
        /// Every "game.created" push reaches this handler; only games whose type is "friend" are
        /// handed to GameModule.
        /// </summary>
        private void BattleStart(object sender, JToken data)
        {
            GameData gameData = new GameData(data);
            if (gameData.Type != "friend")
                return;// unused type of game

            Log.Info(this + " Friend Battle Start: ", data);
            // The game is initialised before BattleStarted fires, so subscribers can rely on the
            // game being set up.
            Dortario.MageSDK.Utils.Singleton<Alralin.Modules.Game.GameModule>.Instance.InitGame(gameData);

            if (BattleStarted != null)
                BattleStarted(this, EventArgs.Empty);

            // Cleared after the event, so BattleStarted handlers still see the accepted id;
            // afterwards a new battle can be accepted.
            AcceptedBattleId = null;
        }

        #endregion

        #region commands

        /// <summary>
        /// Used only by Setup; a reply with neither error nor result is reported as an
        /// "InvalidQuery" exception, so the callback always gets exactly one non-null argument.
        /// </summary>
        private void ListFriends(Action<FriendListData, Exception> callback)
        {
            Command("list", new JObject(), (error, result) =>
            {
                Log.Info(string.Format(this + " Command: List() -> '{0}':'{1}'", result, error));

                if (error != null)
                {
                    callback(null, error);
                    return;
                }

                if (result != null)
                {
                    var friends = result.ToObject<FriendListData>();
                    callback(friends, null);
                }
                else
                {
                    callback(null, new Exception("InvalidQuery"));
                }
            });
        }

        /// <summary>
        /// Read-only lookup that does not touch the local lists; a null result becomes an
        /// "InvalidQuery" error.
        /// </summary>
        public void GetDetailsByFriendId(string friendId, Action<Exception, IFriendDetail> callback)
        {
            Log.Debug(this + " Command: GetDetailsByFriendId()");

            JObject request = new JObject
            {
                { "friendId", new JValue(friendId) }
            };

            Command("getDetailsByFriendId", request, (error, result) =>
            {
                if (error != null)
                {
                    callback(error, null);
                }
                else if (result != null)
                {
                    var details = result.ToObject<FriendDetail>();
                    callback(null, details);
                }
                else
                {
                    callback(new Exception("InvalidQuery"), null);
                }
            });
        }

        /// <summary>
        /// Same flow as GetDetailsByFriendId, keyed by the user id instead of the friend id.
        /// </summary>
        public void GetDetailsByUserId(string userId, Action<Exception, IFriendDetail> callback)
        {
            Log.Debug(this + " Command: GetDetailsByUserId()");

            JObject request = new JObject
            {
                { "userId", new JValue(userId) }
            };

            Command("getDetailsByUserId", request, (error, result) =>
            {
                if (error != null)
                {
                    callback(error, null);
                }
                else if (result != null)
                {
                    var details = result.ToObject<FriendDetail>();
                    callback(null, details);
                }
                else
                {
                    callback(new Exception("InvalidQuery"), null);
                }
            });
        }

        /// <summary>
        /// The outgoing request is added locally from the server's reply, not from the userId
        /// argument, and only when the reply has a result.
        /// </summary>
        public void SendFriendRequest(string userId, Action<Exception> callback)
        {
            JObject request = new JObject
            {
                {"userId", new JValue(userId)}
            };

            Log.Info(string.Format(this + " Command: Request({0})", userId));

            Command("request", request, (error, result) =>
            {
                Log.Info(string.Format(this + " Command: Request() -> '{0}':'{1}'", result, error));

                if (error != null)
                {
                    callback(error);
                }
                else if (result != null)
                {
                    IFriend friendRequest = result.ToObject<FriendData>();
                    AddFriendRequest(friendRequest);

                    callback(null);
                }
                else
                {
                    callback(new Exception("InvalidQuery"));
                }
            });
        }

        /// <summary>
        /// On success the returned friend is added first and then taken out of the pending lists,
        /// so FriendsListChanged fires before the matching invitation or request Removed event.
        /// </summary>
        public void AcceptFriendRequest(string userId, Action<Exception> callback)
        {
            Log.Debug(this + " Command: Accept()");

            JObject request = new JObject
            {
                { "userId", new JValue(userId) }
            };

            Command("accept", request, (error, result) =>
            {
                Log.Info(string.Format(this + " Command: Accept() -> '{0}':'{1}'", result, error));

                if (error != null)
                {
                    callback(error);
                }
                else if (result != null)
                {
                    IFriend friend = result.ToObject<FriendData>();
                    AddFriend(friend);
                    // Uses the UserId from the server's reply rather than the argument to find the
                    // pending entry.
                    DelPendingFriend(friend.UserId);

                    callback(null);
                }
                else
                {
                    callback(new Exception("InvalidQuery"));
                }
            });
        }

        /// <summary>
        /// Any reply without an error counts as success, and the userId argument is removed from
        /// both pending lists.
        /// </summary>
        public void RejectFriendRequest(string userId, Action<Exception> callback)
        {
            Log.Debug(this + " Command: Reject()");

            JObject request = new JObject
            {
                { "userId", new JValue(userId) }
            };

            Command("reject", request, (error, result) =>
            {
                Log.Info(string.Format(this + " Command: Reject() -> '{0}':'{1}'", result, error));

                if (error != null)
                {
                    callback(error);
                    return;
                }

                DelPendingFriend(userId);
                callback(null);
            });
        }

        /// <summary>
        /// Shares the reject flow: the command name differs but local cleanup goes through the same
        /// DelPendingFriend.
        /// </summary>
        public void CancelFriendRequest(string userId, Action<Exception> callback)
        {
            Log.Debug(this + " Command: Cancel()");

            JObject request = new JObject
            {
                { "userId", new JValue(userId) }
            };

            Command("cancel", request, (error, result) =>
            {
                Log.Info(string.Format(this + " Command: Cancel() -> '{0}':'{1}'", result, error));

                if (error != null)
                {
                    callback(error);
                    return;
                }

                DelPendingFriend(userId);
                callback(null);
            });
        }

        /// <summary>
        /// After a successful unfriend the friend is removed locally without waiting for a
        /// "friend.list.del" push; if that push arrives later, DelFriend runs again and raises a
        /// second Removed event.
        /// </summary>
        public void DeleteFriend(string userId, Action<Exception> callback)
        {
            Log.Debug(this + " Command: Delete()");

            JObject request = new JObject
            {
                { "userId", new JValue(userId) }
            };

            Command("unfriend", request, (error, result) =>
            {
                Log.Info(string.Format(this + " Command: Delete() -> '{0}':'{1}'", result, error));

                if (error != null)
                {
                    callback(error);
                    return;
                }

                DelFriend(userId);
                callback(null);
            });
        }

        /// <summary>
        /// Blocking only updates the friend list locally; pending invitations or requests for the
        /// same user are not touched here.
        /// </summary>
        public void BlockUser(string userId, Action<Exception> callback)
        {
            Log.Debug(this + " Command: Block()");

            JObject request = new JObject
            {
                { "userId", new JValue(userId) }
            };

            Command("block", request, (error, result) =>
            {
                Log.Info(string.Format(this + " Command: Block() -> '{0}':'{1}'", result, error));

                if (error != null)
                {
                    callback(error);
                    return;
                }

                DelFriend(userId);
                callback(null);
            });
        }

        /// <summary>
        /// The error and the reward are both passed on, so the callback may receive an error and a
        /// reward together, or neither.
        /// </summary>
        public void GetBonus(Action<Exception, IReward> callback)
        {
            Command("getBonus", new JObject(), (error, result) =>
            {
                IReward reward = null;
                try
                {
                    // A result the extension reports as empty, or one that fails to deserialize,
                    // gives a null reward instead of an exception.
                    reward = result.IsNullOrEmpty() ? null : result.ToObject<Reward.Data.MageReward>();
                }
                catch
                {
                    Log.Debug("Friend.getBonus: No reward object");
                }

                callback(error, reward);
            });
        }

        /// <summary>
        /// The target must already be in Friends, which is only filled after a session is set;
        /// otherwise the callback gets "InvalidFriendId" and no command is sent.
        /// </summary>
        public void RequestBattle(string userId, Action<string, Exception> callback)
        {
            Log.Info(string.Format("{0} Command: RequestBattle({1})", this, userId));

            // Check if user is in my friend list
            var friend = Friends.FirstOrDefault(x => x.UserId == userId);
            if (friend == null)
            {
                callback(null, new Exception("InvalidFriendId"));
                return;
            }

            JObject request = new JObject
            {
                { "userId", new JValue(userId) }
            };

            Command("battleRequest", request, (error, result) =>
            {
                if (error != null)
                {
                    callback(null, error);
                }
                else if (result != null)
                {
                    // The result is the new battle id; the sent entry uses the friend's name from
                    // the local list so later accept or cancel pushes can be matched by that id.
                    var request2 = new FriendBattleRequest(friend.Name, userId, result.ToString());

                    FriendBattleRequestSent.Add(request2);

                    callback(request2.BattleId, null);
                }
                else
                {
                    callback(null, new Exception("InvalidQuery"));
                }
            });
        }

        /// <summary>
        /// Only sends the command; the received entry is moved to AcceptedBattleId when the
        /// resulting "friend.battle.accept" push reaches BattleAccept.
        /// </summary>
        public void AcceptBattleRequest(string battleId, Action<Exception> callback)
        {
            Log.Info(this + " Command: AcceptBattleRequest(" + battleId + ")");

            var request = new JObject
            {
                {"battleId", new JValue(battleId)}
            };

            Command("battleAccept", request, (error, result) => callback(error));
        }

        /// <summary>
        /// The deckId argument is sent under the "deckIndex" key.
        /// </summary>
        public void SelectBattleDeck(string battleId, int deckId, Action<Exception> callback)
        {
            Log.Info(this + " Command: SelectBattleDeck(" + battleId + "," + deckId + ")");

            var request = new JObject
            {
                {"battleId", new JValue(battleId)},
                {"deckIndex", new JValue(deckId)},
            };

            Command("battleSetDeck", request, (error, result) => callback(error));
        }

        /// <summary>
        /// Local lists are not changed here; the entry is dropped when the "friend.battle.cancel"
        /// push reaches BattleCancel.
        /// </summary>
        public void CancelBattleRequest(string battleId, Action<Exception> callback)
        {
            Log.Info(this + " Command: CancelBattleRequest(" + battleId + ")");

            var request = new JObject
            {
                {"battleId", new JValue(battleId)}
            };

            Command("battleCancel", request, (error, result) => callback(error));
        }


        #endregion

        /// <summary>
        /// Called with true, it lists every pending sent and received battle challenge, one per
        /// line under its heading, for the log calls in the battle handlers.
        /// </summary>
        public string ToString(bool IsDebug)
        {
            if (!IsDebug)
                return ToString();

            string debug = string.Empty;
            debug += "Request Sent\n";
            foreach (var requestSent in FriendBattleRequestSent)
            {
                debug = debug + " * " + requestSent + "\n";
            }

            debug += "Request Received\n";
            foreach (var requestReceived in FriendBattleRequestReceived)
            {
                debug = debug + " * " + requestReceived + "\n";
            }

            return this + "\n" + debug;
        }

        /// <summary>
        /// The fixed tag prefixes every log line written by this module.
        /// </summary>
        public override string ToString()
        {
            return "[FriendModule]";
        }
    }
}
