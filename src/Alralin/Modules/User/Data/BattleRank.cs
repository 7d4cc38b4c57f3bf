/*
 * Wraps the AP ranking section. It logs the raw token, then deserializes its "highest", "current"
 * and "last" objects, each into a BattleRankWin holding a count, a rank position and a season id.
 */
using Dortario.Utils.Logger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alralin.Modules.User.Data
{
    public class BattleRank : global::Alralin.Modules.Data.interfaces.IBattleRanking
    {
        // Variables
        public global::Alralin.Modules.Data.interfaces.IBattleRankingWin Highest { get; private set; }
        public global::Alralin.Modules.Data.interfaces.IBattleRankingWin Current { get; private set; }
        public global::Alralin.Modules.Data.interfaces.IBattleRankingWin Last { get; private set; }

        public BattleRank( JToken data ) 
        {
            Log.Debug("Battle Rank",data);

            // Each of the three keys must exist; otherwise the indexer returns null and ToObject
            // throws.
            Highest = data["highest"].ToObject<BattleRankWin>();
            Current = data["current"].ToObject<BattleRankWin>();
            Last = data["last"].ToObject<BattleRankWin>();
        }

        public override string ToString()
        {
            return string.Format("[BattleRank - Highest:{0}, Current:{1}, Last:{2}]", Highest, Current, Last);
        }
    }
}
