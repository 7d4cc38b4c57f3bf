/*
 * Per-player room entry read from JSON with Json.NET; it is the value type of
 * RoomJoinedData.Players.
 */
using System;
using Newtonsoft.Json;

namespace Alralin.Modules.Room.Data {
	[Serializable]
    public class RoomUserData 
    {
        [JsonProperty(PropertyName = "userId")]
        public string UserId { get; private set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; private set; }

        [JsonProperty(PropertyName = "avatarId")]
        public string AvatarId { get; private set; }

        /// <summary>
        /// The JSON keys rankId and readyStatus map to the properties Rank and Ready, so renaming
        /// either side breaks the mapping.
        /// </summary>
        [JsonProperty(PropertyName = "rankId")]
        public int Rank { get; private set; }

        [JsonProperty(PropertyName = "readyStatus")]
        public bool Ready { get; private set; }

        public override string ToString()
        {
            return string.Format("[RoomUserData]=UserId: {0}", UserId);
        }
    }
}
