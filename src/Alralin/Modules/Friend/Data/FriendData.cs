/*
 * Holds one friend list entry as deserialized by Json.NET, whose JsonProperty attributes map
 * server field names onto private setters and private timestamp properties.
 */
using System;
using Alralin.Modules.Data.interfaces;
using Newtonsoft.Json;
using Dortario.Utils.ExtensionMethods;

namespace Alralin.Modules.Friend.Data {
	[Serializable]
	public class FriendData : IFriend
	{

		public FriendData ()
		{
		}
		
		[JsonProperty (PropertyName = "userId")]
		public string UserId {
			get;
			private set;
		}

		[JsonProperty (PropertyName = "name")]
		public string Name {
			get;
			private set;
		}
		
		[JsonProperty (PropertyName = "friendId")]
		public string FriendId {
			get;
			private set;
		}
		
		[JsonProperty (PropertyName = "avatarId")]
		public string AvatarId {
			get;
			private set;
		}
		
		[JsonProperty (PropertyName = "rank")]
		public string Rank {
			get;
			private set;
		}
		
		/// <summary>
		/// Raw Unix timestamp kept private; LastLoginAt converts it to a DateTime on each read.
		/// </summary>
		[JsonProperty (PropertyName = "lastLoginAt")]
		double lastLoginAt {
			get;
			set;
		}
		
		 [JsonProperty (PropertyName = "timestamp")]
		double timeStamp {
			get;
			set;
		}
		
		public DateTime LastLoginAt {
			get {
				return DateTimeExtensions.ConvertFromUnixTimestamp (lastLoginAt);
			}
		}

		public DateTime RequestDate {
			get {
				return DateTimeExtensions.ConvertFromUnixTimestamp (timeStamp);
			}
		}
		
		/// <summary>
		/// State has no JsonProperty attribute, so Json.NET does not fill its private setter, and
		/// nothing in this class sets it.
		/// </summary>
		public IFriendState State {
			get;
			private set;
		}

		public override string ToString ()
		{
			return string.Format ("[FriendData Id:{0}, Name:{1}, LastLogin:{2}]", UserId, Name, LastLoginAt);
		}
	}
}
