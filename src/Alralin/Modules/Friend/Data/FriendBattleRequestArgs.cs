/*
 * Event arguments for a friend battle request, filled by Json.NET from the name, userId and
 * battleId fields; the JsonProperty attributes let it use the private setters.
 */
using System;
using Newtonsoft.Json;

namespace Alralin.Modules.Friend.Data {
	[Serializable]
	public class FriendBattleRequestArgs:EventArgs {
		public FriendBattleRequestArgs ()
		{
		}

		[JsonProperty (PropertyName = "name")]
		public string Name {
			get;
			private set;
		}
		
		[JsonProperty (PropertyName = "userId")]
		public string UserId {
			get;
			private set;
		}
		
		[JsonProperty (PropertyName = "battleId")]
		public string BattleId {
			get;
			private set;
		}

		public override string ToString ()
		{
			return string.Format ("Friend battle request args=BattleId: {0}, Name: {1}, UserId: {2}", BattleId, Name, UserId);
		}
	}
}
