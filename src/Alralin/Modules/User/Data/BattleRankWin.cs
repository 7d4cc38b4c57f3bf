/*
 * A JSON-mapped snapshot of one AP ranking point: a count, a rank position and a season id string,
 * read from "count", "rankPos" and "seasonId". BattleRank builds three of these, for highest,
 * current and last.
 */
using Dortario.Utils.Logger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alralin.Modules.User.Data
{
	[System.Serializable]
	public class BattleRankWin : global::Alralin.Modules.Data.interfaces.IBattleRankingWin
	{
		/* Json structure
		{
          "count": 219,
          "rankPos": 186,
          "seasonId": ""
        }
		 */
		// Parameters
		[JsonProperty(PropertyName="count")]
		public int Count { get; set; }

		[JsonProperty(PropertyName="rankPos")]
		public int Rank { get; set; }

		[JsonProperty(PropertyName="seasonId")]
		public string SeasonId { get; set; }


        public override string ToString()
        {
            return string.Format("[Count: {0}, Rank:{1}, SeasonId:{2}]", Count, Rank, SeasonId );
        }
	}
}
