/*
 * Exposes friend lists, friend requests, user details, blocking, and friend battles. Each call
 * goes either to the static MockFriends data or to FriendModule, depending on a source set through
 * SetSource. Events are Mage-only: adding or removing a handler forwards it to FriendModule and
 * throws under Mock. Mock covers the list and request operations but not battles, bonuses, or the
 * battle-request lists. Every failure of source selection is thrown synchronously, unlike
 * AuthManager, which reports through callbacks. Set the source before subscribing to events or
 * calling any member.
 */
using Dortario.MageSDK.Utils;
using System;
using Alralin.Modules.Data.interfaces;
using System.Collections.ObjectModel;
using Alralin.Modules.Friend;
using Alralin.Modules.Interfaces;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Friend.Data;
using Alralin.Modules.Data.Mock;

namespace Alralin.Modules.Managers {
    public class FriendManager : IFriendManager {
        /// <summary>
        /// Read on every member access, including event add and remove, so its value at that moment
        /// decides where each call goes.
        /// </summary>
        private DataSource dataSource;

        // singleton
        private static FriendManager instance = null;

        private FriendManager() {
        }

        /// <summary>
        /// Under Mage, the handler is attached directly to FriendModule's event, so FriendModule
        /// raises it with itself as sender. The same applies to the six events below.
        /// </summary>
        public event EventHandler<FriendChangedArgs> FriendsListChanged {
            add {
                switch (dataSource) {
                    case DataSource.Mage:
                        {
                            FriendModule.Instance.FriendsListChanged += value;
                        }
                        break;
                    case DataSource.Mock:
                        // The exception surfaces at the subscriber's += statement, so subscribing
                        // while the source is Mock fails immediately.
                        throw new Exception(this + " DataSource does not support this");

                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
            // Removal is routed by the current source, not by the source used when the handler was
            // added. A handler added under Mage is detached only while the source is still Mage.
            remove {
                switch (dataSource) {
                    case DataSource.Mage:
                        {
                            FriendModule.Instance.FriendsListChanged -= value;
                        }
                        break;
                    case DataSource.Mock:
                        throw new Exception(this + " DataSource does not support this");

                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
        }


        /// <summary>
        /// Forwards invitation-list change notifications from FriendModule. It carries
        /// FriendChangedArgs, like FriendsListChanged.
        /// </summary>
        public event EventHandler<FriendChangedArgs> InvitationListChanged {
            add {
                switch (dataSource) {
                    case DataSource.Mage:
                        {
                            FriendModule.Instance.InvitationListChanged += value;
                        }
                        break;
                    case DataSource.Mock:
                        throw new Exception(this + " DataSource does not support this");

                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
            remove {
                switch (dataSource) {
                    case DataSource.Mage:
                        {
                            FriendModule.Instance.InvitationListChanged -= value;
                        }
                        break;
                    case DataSource.Mock:
                        throw new Exception(this + " DataSource does not support this");

                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
        }

        /// <summary>
        /// Forwards request-list change notifications. Subscribing is allowed only under Mage.
        /// </summary>
        public event EventHandler<FriendChangedArgs> RequestListChanged {
            add {
                switch (dataSource) {
                    case DataSource.Mage:
                        {
                            FriendModule.Instance.RequestListChanged += value;
                        }
                        break;
                    case DataSource.Mock:
                        throw new Exception(this + " DataSource does not support this");

                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
            remove {
                switch (dataSource) {
                    case DataSource.Mage:
                        {
                            FriendModule.Instance.RequestListChanged -= value;
                        }
                        break;
                    case DataSource.Mock:
                        throw new Exception(this + " DataSource does not support this");

                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
        }


        /// <summary>
        /// The only event here with FriendBattleRequestArgs, which is passed straight from
        /// FriendModule's event.
        /// </summary>
        public event EventHandler<FriendBattleRequestArgs> ReceivedBattleRequest {
            add {
                switch (dataSource) {
                    case DataSource.Mage:
                        {
                            FriendModule.Instance.ReceivedBattleRequest += value;
                        }
                        break;
                    case DataSource.Mock:
                        throw new Exception(this + " DataSource does not support this");

                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
            remove {
                switch (dataSource) {
                    case DataSource.Mage:
                        {
                            FriendModule.Instance.ReceivedBattleRequest -= value;
                        }
                        break;
                    case DataSource.Mock:
                        throw new Exception(this + " DataSource does not support this");

                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
        }


        /// <summary>
        /// A plain EventHandler with no specific arguments. Adding a handler throws unless the
        /// source is Mage.
        /// </summary>
        public event EventHandler BattleAccepted {
            add {
                switch (dataSource) {
                    case DataSource.Mage:
                        {
                            FriendModule.Instance.BattleAccepted += value;
                        }
                        break;
                    case DataSource.Mock:
                        throw new Exception(this + " DataSource does not support this");

                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
            remove {
                switch (dataSource) {
                    case DataSource.Mage:
                        {
                            FriendModule.Instance.BattleAccepted -= value;
                        }
                        break;
                    case DataSource.Mock:
                        throw new Exception(this + " DataSource does not support this");

                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
        }


        /// <summary>
        /// Forwarded to FriendModule.BattleStarted. Mock and unknown sources throw on both add and
        /// remove.
        /// </summary>
        public event EventHandler BattleStarted {
            add {
                switch (dataSource) {
                    case DataSource.Mage:
                        {
                            FriendModule.Instance.BattleStarted += value;
                        }
                        break;
                    case DataSource.Mock:
                        throw new Exception(this + " DataSource does not support this");

                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
            remove {
                switch (dataSource) {
                    case DataSource.Mage:
                        {
                            FriendModule.Instance.BattleStarted -= value;
                        }
                        break;
                    case DataSource.Mock:
                        throw new Exception(this + " DataSource does not support this");

                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
        }


        /// <summary>
        /// Forwarded to FriendModule.BattleCanceled, with the same source rules as the other battle
        /// events.
        /// </summary>
        public event EventHandler BattleCanceled {
            add {
                switch (dataSource) {
                    case DataSource.Mage:
                        {
                            FriendModule.Instance.BattleCanceled += value;
                        }
                        break;
                    case DataSource.Mock:
                        throw new Exception(this + " DataSource does not support this");

                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
            remove {
                switch (dataSource) {
                    case DataSource.Mage:
                        {
                            FriendModule.Instance.BattleCanceled -= value;
                        }
                        break;
                    case DataSource.Mock:
                        throw new Exception(this + " DataSource does not support this");

                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
        }


        // singleton
        public static FriendManager Instance {
            // Created on first read and returned unchanged on every later read.
            get {
                if (instance == null) {
                    instance = new FriendManager();
                }
                return instance;
            }
        }

        public DataSource DataSource {
            get {
                return dataSource;
            }
        }

        /// <summary>
        /// Switching the source changes where later calls go, but handlers already attached to
        /// FriendModule stay attached.
        /// </summary>
        public void SetSource(DataSource source) {
            dataSource = source;
        }

        #region IFriendManager implementation

        /// <summary>
        /// Mock returns the static MockFriends value. Mage returns FriendModule's current value at
        /// each read.
        /// </summary>
        public string MyFriendId
        {
            get
            {
                switch (dataSource)
                {
                    case DataSource.Mock:
                        {
                            return MockFriends.MyFriendId;
                        }

                    case DataSource.Mage:
                        {
                            return FriendModule.Instance.MyFriendId;
                        }
                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
        }


        /// <summary>
        /// Each read wraps the selected source's list as a ReadOnlyCollection, so callers cannot
        /// add or remove entries through this property.
        /// </summary>
        public ReadOnlyCollection<IFriend> Friends
        {
            get
            {
                switch (dataSource)
                {
                    case DataSource.Mock:
                        {
                            return MockFriends.Friends.AsReadOnly();
                        }

                    case DataSource.Mage:
                        {
                            return FriendModule.Instance.Friends.AsReadOnly();
                        }
                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
        }

        /// <summary>
        /// Pending requests, chosen and wrapped read-only in the same way as Friends.
        /// </summary>
        public ReadOnlyCollection<IFriend> Requests
        {
            get
            {
                switch (dataSource)
                {
                    case DataSource.Mock:
                        {
                            return MockFriends.Requests.AsReadOnly();
                        }

                    case DataSource.Mage:
                        {
                            return FriendModule.Instance.Requests.AsReadOnly();
                        }
                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
        }

        /// <summary>
        /// Invitations, from MockFriends or FriendModule, wrapped read-only.
        /// </summary>
        public ReadOnlyCollection<IFriend> Invitations
        {
            get
            {
                switch (dataSource)
                {
                    case DataSource.Mock:
                        {
                            return MockFriends.Invitations.AsReadOnly();
                        }

                    case DataSource.Mage:
                        {
                            return FriendModule.Instance.Invitations.AsReadOnly();
                        }

                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
        }

        /// <summary>
        /// Both sources receive the caller's callback and report results through it. Only an
        /// unknown source throws here.
        /// </summary>
        public void SendFriendRequest(string userId, Action<Exception> callback)
        {

            switch (dataSource)
            {
                case DataSource.Mock:
                    {
                        MockFriends.SendFriendRequest(userId, callback);
                    }
                    break;

                case DataSource.Mage:
                    {
                        FriendModule.Instance.SendFriendRequest(userId, callback);
                    }
                    break;
                default:
                    throw new Exception(this + " DataSource unknown");
            }
        }

        /// <summary>
        /// Accepts the request from the given user through MockFriends or FriendModule, which
        /// invoke the callback.
        /// </summary>
        public void AcceptFriendRequest(string userId, Action<Exception> callback)
        {
            switch (dataSource)
            {
                case DataSource.Mock:
                    {
                        MockFriends.AcceptFriendRequest(userId, callback);
                    }
                    break;

                case DataSource.Mage:
                    {
                        FriendModule.Instance.AcceptFriendRequest(userId, callback);
                    }
                    break;
                default:
                    throw new Exception(this + " DataSource unknown");
            }
        }

        /// <summary>
        /// Cancels the request for the given user id. Errors from the backing call arrive through
        /// the callback.
        /// </summary>
        public void CancelFriendRequest(string userId, Action<Exception> callback)
        {
            switch (dataSource)
            {
                case DataSource.Mock:
                    {
                        MockFriends.CancelFriendRequest(userId, callback);
                    }
                    break;

                case DataSource.Mage:
                    {
                        FriendModule.Instance.CancelFriendRequest(userId, callback);
                    }
                    break;
                default:
                    throw new Exception(this + " DataSource unknown");
            }
        }

        /// <summary>
        /// Rejects the request from the given user. An unknown source throws instead of calling
        /// back.
        /// </summary>
        public void RejectFriendRequest(string userId, Action<Exception> callback)
        {
            switch (dataSource)
            {
                case DataSource.Mock:
                    {
                        MockFriends.RejectFriendRequest(userId, callback);
                    }
                    break;

                case DataSource.Mage:
                    {
                        FriendModule.Instance.RejectFriendRequest(userId, callback);
                    }
                    break;
                default:
                    throw new Exception(this + " DataSource unknown");
            }
        }

        /// <summary>
        /// Removes a friend through the selected source, with results reported through the
        /// callback.
        /// </summary>
        public void DeleteFriend(string userId, Action<Exception> callback)
        {
            switch (dataSource)
            {
                case DataSource.Mock:
                    {
                        MockFriends.DeleteFriend(userId, callback);
                    }
                    break;

                case DataSource.Mage:
                    {
                        FriendModule.Instance.DeleteFriend(userId, callback);
                    }
                    break;
                default:
                    throw new Exception(this + " DataSource unknown");
            }
        }

        /// <summary>
        /// Looks up details by friend id. Both sources supply an IFriendDetail or an error through
        /// the callback.
        /// </summary>
        public void GetDetailsByFriendId(string friendId, Action<Exception, IFriendDetail> callback)
        {
            switch (dataSource)
            {
                case DataSource.Mock:
                    {
                        MockFriends.GetDetailsByFriendId(friendId, callback);
                    }
                    break;

                case DataSource.Mage:
                    {
                        FriendModule.Instance.GetDetailsByFriendId(friendId, callback);
                    }
                    break;
                default:
                    throw new Exception(this + " DataSource unknown");
            }
        }

        /// <summary>
        /// Works like GetDetailsByFriendId but is keyed by user id, with the same source routing.
        /// </summary>
        public void GetDetailsByUserId(string userId, Action<Exception, IFriendDetail> callback) {
            switch (dataSource) {
                case DataSource.Mock: {
                    MockFriends.GetDetailsByUserId(userId, callback);
                }
                break;

                case DataSource.Mage: {
                    FriendModule.Instance.GetDetailsByUserId(userId, callback);
                }
                break;
                default:
                    throw new Exception(this + " DataSource unknown");
            }
        }

        /// <summary>
        /// The callback receives a string result and an error. Under Mock, the call throws before
        /// any callback runs.
        /// </summary>
        public void RequestBattle(string userId, Action<string, Exception> callback)
        {
            switch (dataSource)
            {
                case DataSource.Mock:
                    {
                        throw new Exception(this + " DataSource not supported");
                    }

                case DataSource.Mage:
                    {
                        FriendModule.Instance.RequestBattle(userId, callback);
                    }
                    break;

                default:
                    throw new Exception(this + " DataSource unknown");
            }
        }

        /// <summary>
        /// Available only under Mage. Mock throws "not supported", and an unknown source throws
        /// "unknown".
        /// </summary>
        public void AcceptBattleRequest(string battleId, Action<Exception> callback)
        {
            switch (dataSource)
            {
                case DataSource.Mock:
                    {
                        throw new Exception(this + " DataSource not supported");
                    }

                case DataSource.Mage:
                    {
                        FriendModule.Instance.AcceptBattleRequest(battleId, callback);
                    }
                    break;

                default:
                    throw new Exception(this + " DataSource unknown");
            }
        }

        /// <summary>
        /// The battle is identified by FriendModule's current AcceptedBattleId, read at call time,
        /// not by a parameter. Only deckId comes from the caller.
        /// </summary>
        public void SelectBattleDeck(int deckId, Action<Exception> callback)
        {
            switch (dataSource)
            {
                case DataSource.Mock:
                    {
                        throw new Exception(this + " DataSource not supported");
                    }

                case DataSource.Mage:
                    {
                        // AcceptedBattleId goes through this manager's own property, which throws
                        // for any source other than Mage.
                        FriendModule.Instance.SelectBattleDeck(AcceptedBattleId, deckId, callback);
                    }
                    break;

                default:
                    throw new Exception(this + " DataSource unknown");
            }
        }

        /// <summary>
        /// Available only under Mage. The battle id goes unchanged to FriendModule.
        /// </summary>
        public void CancelBattleRequest(string battleId, Action<Exception> callback)
        {
            switch (dataSource)
            {
                case DataSource.Mock:
                    {
                        throw new Exception(this + " DataSource not supported");
                    }

                case DataSource.Mage:
                    {
                        FriendModule.Instance.CancelBattleRequest(battleId, callback);
                    }
                    break;

                default:
                    throw new Exception(this + " DataSource unknown");
            }
        }

        /// <summary>
        /// Has no Mock branch, so under Mock the default case throws "DataSource unknown", not "not
        /// supported".
        /// </summary>
        public string AcceptedBattleId
        {
            get
            {
                switch (dataSource)
                {
                    case DataSource.Mage:
                        return FriendModule.Instance.AcceptedBattleId;

                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
        }

        /// <summary>
        /// Incoming battle requests, wrapped read-only. Any source other than Mage throws
        /// "DataSource unknown".
        /// </summary>
        public ReadOnlyCollection<FriendBattleRequest> FriendBattleRequestReceived
        {
            get
            {
                switch (dataSource)
                {
                    case DataSource.Mage:
                        return FriendModule.Instance.FriendBattleRequestReceived.AsReadOnly();

                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
        }

        /// <summary>
        /// Outgoing battle requests, with the same Mage-only rule as FriendBattleRequestReceived.
        /// </summary>
        public ReadOnlyCollection<FriendBattleRequest> FriendBattleRequestSent
        {
            get
            {
                switch (dataSource)
                {
                    case DataSource.Mage:
                        return FriendModule.Instance.FriendBattleRequestSent.AsReadOnly();

                    default:
                        throw new Exception(this + " DataSource unknown");
                }
            }
        }

        /// <summary>
        /// The callback delivers an IReward or an error. Under Mock, the default case throws.
        /// </summary>
        public void GetBonus(Action<Exception, IReward> callback)
        {
            switch (dataSource)
            {
                case DataSource.Mage:
                    {
                        FriendModule.Instance.GetBonus(callback);
                    }
                    break;
                default:
                    throw new Exception(this + " DataSource unknown");
            }
        }

        /// <summary>
        /// Supported by both sources, which report the result through the callback. Only an unknown
        /// source throws.
        /// </summary>
        public void BlockUser(string userId, Action<Exception> callback) {
            switch (dataSource) {
                case DataSource.Mock: {
                    MockFriends.BlockUser(userId, callback);
                }
                break;

                case DataSource.Mage: {
                    FriendModule.Instance.BlockUser(userId, callback);
                }
                break;

                default:
                    throw new Exception(this + " DataSource unknown");
            }
        }

        #endregion
    }
}
