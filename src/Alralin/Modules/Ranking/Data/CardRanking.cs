/*
 * Holds one card's ranking entry, with card id, Dop, point, rank position and RP fluctuation each
 * mapped to a named JSON field. Values are set once, by the constructor or by the JSON serializer
 * through the private setters.
 */
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;

using Newtonsoft.Json;

namespace Alralin.Modules.Ranking.Data
{
	public class CardRanking : ICardRanking
	{
		public CardRanking(int cardId, int dop, int point, int rankpos, float rpfluctuation)
		{
			CardId = cardId;
			Dop = dop;
			Point = point;
			RankPos = rankpos;
			RpFluctuation = rpfluctuation;

			// Every instance built through this constructor starts as New, whatever the other
			// arguments.
			Status = RankingStatus.New;
		}

		[JsonProperty(PropertyName = "cardId")]
		public int CardId { get; private set; }

		[JsonProperty(PropertyName = "dop")]
		public int Dop { get; private set; }

		[JsonProperty(PropertyName = "point")]
		public int Point { get; private set; }

		[JsonProperty(PropertyName = "rankPos")]
		public int RankPos { get; private set; }

		[JsonProperty(PropertyName = "rpFluctuation")]
		public float RpFluctuation { get; private set; }

		[JsonProperty(PropertyName = "status")]
		public RankingStatus Status { get; private set; }

		public override string ToString ()
		{
			// Point and RpFluctuation are left out of this text.
			return string.Format ("[CardRanking Card:{0} Dop:{1} Position:{2}, Status:{3}]",
			                      CardId, Dop, RankPos, Status);
		}
	}
}
