/*
 * Builds a match description from a JSON token, splitting the players array into this user's entry
 * and the opponent's by comparing each id with GameSettings.UserId.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;

namespace Alralin.Modules.MatchMaking.Data
{
	public class GameData
	{	
		public GameData(JToken data)
		{
			ParseData(data);
		}

		public string Id { get; private set; }
		public string Type { get; private set; }
		public PlayerData Self { get; private set; }
		public PlayerData Opponent { get; private set; }
		public bool IsMasterPlayer { get; private set; }
		public bool IsCpu { get; private set; }

		private void ParseData(JToken data)
		{
			Id = data["id"].ToString();
			Type = data["type"].ToString();

			var players = data["players"].ToObject<List<PlayerData>>();

			// First throws if no player has the user's id, or if no player has a different id.
			// Example: players [A, B] with UserId B gives Self B and Opponent A.
			Self = players.First(x => x.Id == GameSettings.UserId);
			Opponent = players.First(x => x.Id != GameSettings.UserId);
			IsCpu = data["isCpu"].ToObject<bool>();

			// This client is the master in a CPU match or when its entry comes first in the
			// players array; in the example above, that holds only when isCpu is true.
			IsMasterPlayer = IsCpu || players[0].Id == GameSettings.UserId;
		}

		public override string ToString()
		{
			return string.Format("[GameData Id:{0}, Self:{1}, Opponent:{2}]", Id, Self, Opponent);
		}
	}
}
