/*
 * A JSON-mapped snapshot of one win–loss ranking point: a count, a rank position and a timestamp
 * kept as a raw double, read from "count", "rankPos" and "timestamp".
 */
using Dortario.Utils.Logger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alralin.Modules.User.Data
{
	[System.Serializable]
	public class BattleWinLoss : global::Alralin.Modules.Data.interfaces.IBattleWinLoss
	{
		/* Json structure
		{
          "count": 219,
          "rankPos": 186,
          "timestamp": 0
        }
		 */
		// Parameters
		[JsonProperty(PropertyName="count")]
		public int Count { get; set; }

		[JsonProperty(PropertyName="rankPos")]
		public int Rank { get; set; }

		[JsonProperty(PropertyName="timestamp")]
		public double Timestamp { get; set; }


        public override string ToString()
        {
            return string.Format("[Count: {0}, Rank:{1}, Timestamp:{2}]", Count, Rank, Timestamp );
        }
	}
}
