/*
 * Holds one joker ranking entry, with custom id, joker id, Jop, point and rank position each
 * mapped to a named JSON field. Values are set once, by the constructor or by the JSON serializer
 * through the private setters.
 */
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;

using Newtonsoft.Json;

namespace Alralin.Modules.Ranking.Data
{
	public class JokerRanking : IJokerRanking
	{
		public JokerRanking(int customId, int jokerId, int jop, int point, int rankpos)
		{
			CustomId = customId;
			JokerId = jokerId;
			Jop = jop;
			Point = point;
			RankPos = rankpos;

			// Every instance built through this constructor starts as New, whatever the other
			// arguments.
			Status = RankingStatus.New;
		}

		[JsonProperty(PropertyName = "customId")]
		public int CustomId { get; private set; }

		[JsonProperty(PropertyName = "jokerId")]
		public int JokerId { get; private set; }

		[JsonProperty(PropertyName = "jop")]
		public int Jop { get; private set; }

		[JsonProperty(PropertyName = "point")]
		public int Point { get; private set; }

		[JsonProperty(PropertyName = "rankPos")]
		public int RankPos { get; private set; }

		[JsonProperty(PropertyName = "status")]
		public RankingStatus Status { get; private set; }

		public override string ToString ()
		{
			// Point is left out of this text.
			return string.Format ("[JokerRanking CustomId:{0} JokerId:{1} Jop:{2} Position:{3}, Status:{4}]",
			                      CustomId, JokerId, Jop, RankPos, Status);
		}
	}
}
