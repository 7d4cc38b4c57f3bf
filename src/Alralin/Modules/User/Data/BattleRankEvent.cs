/*
 * A JSON-mapped pair of an event name and the user's rank position in it, read from "name" and
 * "rankPos". Json.NET fills it through the public setters.
 */
using Dortario.Utils.Logger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alralin.Modules.User.Data
{
	[System.Serializable]
	public class BattleRankEvent : global::Alralin.Modules.Data.interfaces.IBattleRankingEvent
	{
		/* Json structure
		{
          "name": "AVENGERS",
          "rankPos": 1
        }
		 */
		// Parameters
		[JsonProperty(PropertyName="name")]
		public string Name { get; set; }

		[JsonProperty(PropertyName="rankPos")]
		public int Rank { get; set; }


        public override string ToString()
        {
            return string.Format("[Name: {0}, Rank:{1}]", Name, Rank );
        }
	}
}
