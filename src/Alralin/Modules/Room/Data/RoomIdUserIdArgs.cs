/*
 * Event payload naming a room and a user, deserialized by Json.NET from roomId and userId; the
 * attributes let it assign the private setters.
 */
using System;
using Newtonsoft.Json;

namespace Alralin.Modules.Room.Data {
    [Serializable]
    public class RoomIdUserIdArgs : EventArgs
    {
        [JsonProperty(PropertyName = "roomId")]
        public string RoomId { get; private set; }

        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; private set; }

        public override string ToString()
        {
            return string.Format("[RoomIdUserIdArgs]=RoomId: {0}, UserId: {1}", RoomId, UserId);
        }
    }
}
