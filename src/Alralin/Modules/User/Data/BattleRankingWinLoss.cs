/*
 * Wraps the win–loss ranking section. It logs the raw token under "Battle Rank", then deserializes
 * "highest", "current" and "last", each into a BattleWinLoss.
 */
using Dortario.Utils.Logger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Alralin.Modules.User.Data
{
    public class BattleRankingWinLoss : global::Alralin.Modules.Data.interfaces.IBattleRankingWinLoss
    {
        // Variables
        public global::Alralin.Modules.Data.interfaces.IBattleWinLoss Highest { get; private set; }
        public global::Alralin.Modules.Data.interfaces.IBattleWinLoss Current { get; private set; }
        public global::Alralin.Modules.Data.interfaces.IBattleWinLoss Last { get; private set; }

        public BattleRankingWinLoss( JToken data ) 
        {
            Log.Debug("Battle Rank",data);

            // Each of the three keys must exist; otherwise the indexer returns null and ToObject
            // throws.
            Highest = data["highest"].ToObject<BattleWinLoss>();
            Current = data["current"].ToObject<BattleWinLoss>();
            Last = data["last"].ToObject<BattleWinLoss>();
        }

        public override string ToString()
        {
            return string.Format("[BattleRank - Highest:{0}, Current:{1}, Last:{2}]", Highest, Current, Last);
        }
    }
}
