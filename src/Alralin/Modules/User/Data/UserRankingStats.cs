/*
 * A JSON-mapped ranking summary: AP, AP rank position and AP rank percentage, current and highest
 * rank id, and RP, all filled by Json.NET through the attributed private setters.
 */
using Dortario.Utils.Logger;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alralin.Modules.User.Data {

    [System.Serializable]
    public class UserRankingStats : global::Alralin.Modules.Data.interfaces.IUserRankingStats {

        /* Structure:
        { "ap":0.0,
          "apRankPercentage":0.04999999701976776,
          "apRankPos":1237,
          "highestRankId":0,
          "rankId":0,
          "rp":0.0
        }
        */

        // Parameters
        [JsonProperty(PropertyName="ap")]
        public int Ap{ get; private set; }

        [JsonProperty(PropertyName="apRankPercentage")]
        public float ApRankPercentage{ get; private set; }

        [JsonProperty(PropertyName="apRankPos")]
        public int ApRankPos{ get; private set; }

        [JsonProperty(PropertyName="highestRankId")]
        public int HighestRankId{ get; private set; }

        [JsonProperty(PropertyName="rankId")]
        public int RankId{ get; private set; }

        [JsonProperty(PropertyName="rp")]
        public int Rp{ get; private set; }

        public override string ToString() {
            // Only the three AP fields appear in this text; the rank ids and RP are left out.
            return string.Format( "[UserRankingStats Ap:{0} ApRankPerc:{1} ApRankPos:{2}]", Ap, ApRankPercentage, ApRankPos );
        }
    }
}
