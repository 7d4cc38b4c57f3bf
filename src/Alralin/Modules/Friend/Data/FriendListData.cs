/*
 * Carries a friend-list payload read with Newtonsoft.Json, which maps each JSON key onto a
 * property and can fill the private setters because they carry JsonProperty.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Alralin.Modules.Friend.Data
{
    [System.Serializable]
    public class FriendListData
    {
        [JsonProperty(PropertyName = "friendId")]
        public string FriendId { get; private set; }
        [JsonProperty(PropertyName = "friends")]
        public List<FriendData> Friends { get; private set; }
        /// <summary>
        /// The JSON key "sent" fills Requests.
        /// </summary>
        [JsonProperty(PropertyName = "sent")]
        public List<FriendData> Requests { get; private set; }
        /// <summary>
        /// The JSON key "received" fills Invitations.
        /// </summary>
        [JsonProperty(PropertyName = "received")]
        public List<FriendData> Invitations { get; private set; }
        /// <summary>
        /// Blocked users are kept as bare id strings, not FriendData.
        /// </summary>
        [JsonProperty(PropertyName = "blocking")]
        public List<string> BlockedUserIds { get; private set; }
    }
}
