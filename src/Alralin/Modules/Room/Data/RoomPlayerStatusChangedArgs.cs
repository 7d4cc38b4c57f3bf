/*
 * Payload of a player's ready-status change, read by Json.NET from readyStatus, roomId and userId;
 * ToString leaves out the status, so log lines show only the room and the user.
 */
using System;
using Newtonsoft.Json;

namespace Alralin.Modules.Room.Data {
    [Serializable]
    public class RoomPlayerStatusChangedArgs : EventArgs
    {
        [JsonProperty(PropertyName = "readyStatus")]
        public bool ReadyStatus { get; private set; }

        [JsonProperty(PropertyName = "roomId")]
        public string RoomId { get; private set; }

        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; private set; }

        public override string ToString()
        {
            return string.Format("[RoomPlayerStatusChangedArgs]=RoomId: {0}, UserId: {1}", RoomId, UserId);
        }
    }
}
