/*
 * Payload of a room statistics push: the room id, a list of player strings, the number of game
 * rounds and how many of them the host won.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Alralin.Modules.Room.Data {
    [Serializable]
    public class RoomStatsUpdate : EventArgs
    {
        /// <summary>
        /// Players is seeded with an empty list, so a payload without a players key still leaves it
        /// non-null.
        /// </summary>
        public RoomStatsUpdate()
        {
            Players = new List<string>();
        }

        [JsonProperty(PropertyName = "roomId")]
        public string RoomId { get; private set; }

        [JsonProperty(PropertyName = "players")]
        public List<string> Players { get; private set; }

        [JsonProperty(PropertyName = "gameRounds")]
        public int GameRounds { get; private set; }

        [JsonProperty(PropertyName = "hostWonCount")]
        public int HostWonCount { get; private set; }

        public override string ToString()
        {
            return string.Format("[RoomStatsUpdate]=RoomId: {0}", RoomId);
        }
    }
}
