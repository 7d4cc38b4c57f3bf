/*
 * Wraps the event ranking section. It logs the raw token, then deserializes "highest", "current"
 * and "last", each into a BattleRankEvent with a name and a rank position.
 */
using Dortario.Utils.Logger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alralin.Modules.User.Data
{
    public class BattleRankEvents : global::Alralin.Modules.Data.interfaces.IBattleRankingEvents
    {
        // Variables
        public global::Alralin.Modules.Data.interfaces.IBattleRankingEvent Highest { get; private set; }
        public global::Alralin.Modules.Data.interfaces.IBattleRankingEvent Current { get; private set; }
        public global::Alralin.Modules.Data.interfaces.IBattleRankingEvent Last { get; private set; }

        public BattleRankEvents( JToken data ) 
        {
            Log.Debug("Battle Rank Events",data);

            // Each of the three keys must exist; otherwise the indexer returns null and ToObject
            // throws.
            Highest = data["highest"].ToObject<BattleRankEvent>();
            Current = data["current"].ToObject<BattleRankEvent>();
            Last = data["last"].ToObject<BattleRankEvent>();
        }

        public override string ToString()
        {
            return string.Format("[BattleRank - Highest:{0}, Current:{1}, Last:{2}]", Highest, Current, Last);
        }
    }
}
