/*
 * Event payload carrying only a room id, which Json.NET fills from the roomId key despite the
 * private setter.
 */
using System;
using Newtonsoft.Json;

namespace Alralin.Modules.Room.Data {
    [Serializable]
    public class RoomIdArgs : EventArgs
    {
        [JsonProperty(PropertyName = "roomId")]
        public string RoomId { get; private set; }

        public override string ToString()
        {
            return string.Format("[RoomIdArgs]=RoomId: {0}", RoomId);
        }
    }
}
