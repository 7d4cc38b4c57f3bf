/*
 * Friends and friend battles. The three read-only lists (friends, requests, invitations) each have
 * a change event that carries FriendChangedArgs, and the request methods take a user id and finish
 * through an Action<Exception> callback. Battle requests have their own received and sent lists,
 * an accepted battle id, and events for receive, accept, start and cancel.
 */
using System;
using System.Collections.ObjectModel;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Friend.Data;

namespace Alralin.Modules.Interfaces
{
    public interface IFriendManager
    {
        event EventHandler<FriendChangedArgs> FriendsListChanged;
        event EventHandler<FriendChangedArgs> RequestListChanged;
        event EventHandler<FriendChangedArgs> InvitationListChanged;
        event EventHandler<FriendBattleRequestArgs> ReceivedBattleRequest;
        event EventHandler BattleAccepted;
        event EventHandler BattleStarted;
        event EventHandler BattleCanceled;

        string MyFriendId { get; }
        ReadOnlyCollection<IFriend> Friends { get; }
        ReadOnlyCollection<IFriend> Requests { get; }
        ReadOnlyCollection<IFriend> Invitations { get; }

        void SendFriendRequest(string userId, Action<Exception> callback);

        void AcceptFriendRequest(string userId, Action<Exception> callback);

        void CancelFriendRequest(string userId, Action<Exception> callback);

        void RejectFriendRequest(string userId, Action<Exception> callback);

        void DeleteFriend(string userId, Action<Exception> callback);

        /// <summary>
        /// Details can be looked up by friend id or by user id; both callbacks put the Exception
        /// first, while RequestBattle's callback puts its string result first.
        /// </summary>
        void GetDetailsByFriendId(string friendId, Action<Exception, IFriendDetail> callback);
        void GetDetailsByUserId(string userId, Action<Exception, IFriendDetail> callback);
        void GetBonus(Action<Exception, IReward> callback);
        void BlockUser(string userId, Action<Exception> callback);

        /// <summary>
        /// RequestBattle takes a user id and returns a string, while accept and cancel take a
        /// battle id.
        /// </summary>
        string AcceptedBattleId { get; }
        ReadOnlyCollection<FriendBattleRequest> FriendBattleRequestReceived { get; }
        ReadOnlyCollection<FriendBattleRequest> FriendBattleRequestSent { get; }
        void RequestBattle(string userId, Action<string, Exception> callback);
        void AcceptBattleRequest(string battleId, Action<Exception> callback);
        void SelectBattleDeck(int deckId, Action<Exception> callback);
        void CancelBattleRequest(string battleId, Action<Exception> callback);
    }
}
