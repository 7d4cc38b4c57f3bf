/*
 * Reply and event payload for a room just created or joined: its id, the joining and host users,
 * the round and host-win counts, and per-player data keyed by string.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Alralin.Modules.Room.Data {
    [Serializable]
    public class RoomJoinedData : EventArgs
    {
        /// <summary>
        /// Players starts as an empty dictionary, so it is not null when a payload carries no
        /// playersInfo key.
        /// </summary>
        public RoomJoinedData()
        {
            Players = new Dictionary<string,RoomUserData>();
        }

        [JsonProperty(PropertyName = "roomId")]
        public string RoomId { get; private set; }

        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; private set; }

        [JsonProperty(PropertyName = "hostUserId")]
        public string HostUserId { get; private set; }

        [JsonProperty(PropertyName = "gameRounds")]
        public int GameRounds { get; private set; }

        [JsonProperty(PropertyName = "hostWonCount")]
        public int HostWonCount { get; private set; }

        [JsonProperty(PropertyName = "playersInfo")]
        public Dictionary<string,RoomUserData> Players { get; private set; }

        public override string ToString()
        {
            return string.Format("[RoomJoinedData]=RoomId: {0}, UserId: {1}", RoomId, UserId);
        }
    }
}
