/*
 * Simulates a friend service in memory, using static Friends, Requests and Invitations lists, a
 * pool of three known users and a block list, all created by Load. Each changing method loads on
 * first use, checks the user id against the pool, then checks the list it changes. It reports
 * through the callback, passing an Exception on failure or null on success, and invokes it
 * synchronously before returning. Accept moves an entry from Invitations to Friends, Send adds to
 * Requests, and Block removes a user from all three lists. The two detail lookups read Friends
 * without loading first.
 */
using Alralin.Modules.Data.interfaces;
using System.Collections.Generic;
using System.Linq;
using System;

namespace Alralin.Modules.Data.Mock
{
    public class MockFriends
    {
        /// <summary>
        /// Set to a fixed value by Load and not linked to any user in the pool.
        /// </summary>
        public static string MyFriendId { get; private set; }
        public static bool IsLoaded { get; private set; }
        public static List<IFriend> Friends { get; private set; }
        public static List<IFriend> Requests { get; private set; }
        public static List<IFriend> Invitations { get; private set; }
        /// <summary>
        /// Keyed by each user's UserId, so ContainsKey and the scans of Values by UserId find the
        /// same users.
        /// </summary>
        private static Dictionary<string, IFriend> mockFriendPool;
        
        public static void Load()
        {
            // This guard makes repeated calls keep the existing lists and pool; nothing sets
            // IsLoaded back to false.
            if (IsLoaded)
            {
                return;
            }
            MyFriendId = "TunaId";
            Friends = new List<IFriend>();
            Requests = new List<IFriend>();
            Invitations = new List<IFriend>();

            mockFriendPool = new Dictionary<string, IFriend>();
            // User ids are new GUIDs on every run, so callers must read ids from Invitations or
            // Friends rather than hardcode them.
            string tunaId = Guid.NewGuid().ToString();
            string fishId = Guid.NewGuid().ToString();
            string reqId = Guid.NewGuid().ToString();
            mockFriendPool.Add(tunaId, new MockFriend(tunaId, "TunaFriend", "Tuna", "0", "0", DateTime.Now, DateTime.Now));
            mockFriendPool.Add(fishId, new MockFriend( fishId, "FishFriend", "Fish", "0", "0", DateTime.Now, DateTime.Now));
            IFriend requestPerson = new MockFriend(reqId, "InviteFriend", "InviteThing", "0", "0", DateTime.Now, DateTime.Now);
            mockFriendPool.Add(reqId, requestPerson);
            // The invitation is a separate object that copies the third pool user's ids and name.
            // At the start, only that user can be accepted or rejected.
            Invitations.Add( new MockFriend(requestPerson.UserId, requestPerson.FriendId, requestPerson.Name, "0",
            "0", DateTime.Now, DateTime.Now));
            // Created here together with the other lists, although its declaration sits next to
            // BlockUser.
            blockedList = new List<string>();
            IsLoaded = true;
        }

                public static void SendFriendRequest(string userId, Action<Exception> callback)
        {
            if (!IsLoaded) { Load(); }
            // Looks up the pool by key; the other methods scan the pool values by UserId, which
            // reaches the same users.
            if (!mockFriendPool.ContainsKey(userId))
            {
                callback.Invoke(new Exception("Friend Id not found"));
                return;
            }

            // A second request to the same user fails here until CancelFriendRequest or BlockUser
            // removes the first one.
            if (Requests.FirstOrDefault(friend => friend.UserId == userId) != null)
            {
                callback.Invoke(new Exception("Friend request already sent"));
                return;
            }
            IFriend sourceFriend = mockFriendPool[userId];
            // Requests receives a new copy with new timestamps, not the pool object itself.
            IFriend newFriend = new MockFriend(sourceFriend.UserId, sourceFriend.FriendId, sourceFriend.Name, "0", "0", DateTime.Now, DateTime.Now);
            Requests.Add(newFriend);
            callback.Invoke(null);

        }
        
        public static void AcceptFriendRequest(string userId, Action<Exception> callback)
        {
            if (!IsLoaded) { Load(); }
            // Both checks must pass: the user must be in the pool and must have an invitation. For
            // example, accepting the invitation user twice fails the second time with the
            // no-invitations error.
            IFriend friend = mockFriendPool.Values.FirstOrDefault(mfriend => mfriend.UserId == userId);
            if (friend == null)
            {
                callback.Invoke(new Exception("User Id not found"));
                return;
            }
            IFriend inv = Invitations.FirstOrDefault(friend2 => friend2.UserId == userId);
            if (inv == null)
            {
                callback.Invoke(new Exception("No invitations with this user id"));
                return;
            }
            Invitations.Remove(inv);
            // The pool object, not the invitation copy, is what goes into Friends.
            Friends.Add(friend);
            callback.Invoke(null);
        }

        public static void RejectFriendRequest(string userId, Action<Exception> callback)
        {
            if (!IsLoaded) { Load(); }
            IFriend friend = mockFriendPool.Values.FirstOrDefault(mfriend => mfriend.UserId == userId);
            if (friend == null)
            {
                callback.Invoke(new Exception("User Id not found"));
                return;
            }
            IFriend inv = Invitations.FirstOrDefault(friend2 => friend2.UserId == userId);
            if (inv == null)
            {
                callback.Invoke(new Exception("No invitations with this user id"));
                return;
            }
            // Unlike accept, reject only drops the invitation and leaves Friends unchanged.
            Invitations.Remove(inv);
            callback.Invoke(null);
        }
        
        public static void CancelFriendRequest(string userId, Action<Exception> callback)
        {
            if (!IsLoaded) { Load(); }
            IFriend friend = mockFriendPool.Values.FirstOrDefault(mfriend => mfriend.UserId == userId);
            if (friend == null)
            {
                callback.Invoke(new Exception("User Id not found"));
                return;
            }
            IFriend req = Requests.FirstOrDefault(friend2 => friend2.UserId == userId);
            if (req == null)
            {
                callback.Invoke(new Exception("No request with this user id"));
                return;
            }
            // Removes the first matching request; SendFriendRequest keeps at most one request per
            // user.
            Requests.Remove(req);
            callback.Invoke(null);
        }

        public static void DeleteFriend(string userId, Action<Exception> callback)
        {
            if (!IsLoaded) { Load(); }
            IFriend friend = mockFriendPool.Values.FirstOrDefault(mfriend => mfriend.UserId == userId);
            if (friend == null)
            {
                callback.Invoke(new Exception("User Id not found"));
                return;
            }
            IFriend fri = Friends.FirstOrDefault(f => f.UserId == userId);
            if (fri == null)
            {
                callback.Invoke(new Exception("No friend with this user id"));
                return;
            }
            Friends.Remove(fri);
            callback.Invoke(null);
        }

        public static void GetDetailsByFriendId(string friendId, Action<Exception, IFriendDetail> callback)
        {
            // Does not call Load first, and only Load sets Friends. Matches on FriendId rather
            // than UserId.
            IFriend foundFriend = Friends.FirstOrDefault(friend => friend.FriendId == friendId);
            if (foundFriend == null)
            {
                callback.Invoke(new ArgumentException("Friend not found"), null);
                return;
            }
            
            // The details do not depend on the friend found: every call builds the same fixed
            // values, with a new GUID as the first argument.
            IFriendDetail mockDetails = new MockFriendDetail(Guid.NewGuid().ToString(), "123456789", 100, 1000, 3, 21, 19942, "Some Title", "Invite Preson Message", new MockBattleRecord(), new MockBattleRecord(), 15);
            callback.Invoke(null, mockDetails); 
        }

        public static void GetDetailsByUserId(string userId, Action<Exception, IFriendDetail> callback)
        {
            // Same as GetDetailsByFriendId, but matches on UserId.
            IFriend foundFriend = Friends.FirstOrDefault(friend => friend.UserId == userId);
            if (foundFriend == null)
            {
                callback.Invoke(new ArgumentException("Friend not found"), null);
                return;
            }
            IFriendDetail mockDetails = new MockFriendDetail( Guid.NewGuid().ToString(), "123456789", 100, 1000, 3, 21, 19942, "Some Title", "Invite Preson Message", new MockBattleRecord(), new MockBattleRecord(), 15);
            callback.Invoke(null, mockDetails); 
        }

        /// <summary>
        /// Created by Load; holds blocked user ids in the order they were blocked.
        /// </summary>
        private static List<string> blockedList;
        public static void BlockUser(string userId, Action<Exception> callback)
        {
            if (!IsLoaded) { Load(); }
            var foundFriend = mockFriendPool.Values.FirstOrDefault(mfriend => mfriend.UserId == userId);
            if (foundFriend == null)
            {
                callback.Invoke(new Exception("User Id not found"));
                return;
            }
            // Blocking a user who is already blocked reports success and changes nothing, so the
            // call can be repeated.
            if (blockedList.Contains(userId))
            {
                callback.Invoke(null);
                return;
            }
            // Each list loses the user only if the user is in it; a user found in none of the
            // lists is still blocked.
            IFriend f = Friends.FirstOrDefault(fr => fr.UserId == userId);
            if (f != null)
            {
                Friends.Remove(f);
            }
            IFriend fo = Requests.FirstOrDefault(fr => fr.UserId == userId);
            if (fo != null)
            {
                Requests.Remove(fo);
            }
            IFriend inv = Invitations.FirstOrDefault(fr => fr.UserId == userId);
            if (inv != null)
            {
                Invitations.Remove(inv);
            }
            blockedList.Add(userId);
            callback.Invoke(null);
        }
    }
}
