/*
 * Holds win and loss counts, with the total worked out on each read as their sum; for example, 7
 * wins and 3 losses give a total of 10.
 */
using Dortario.Utils.Logger;
using Newtonsoft.Json;

namespace Alralin.Modules.User.Data {
    public class BattleRecord : global::Alralin.Modules.Data.interfaces.IBattleRecord {

        public int TotalCount {
            get {
                return WinCount + LossCount;
            }
        }

        [JsonProperty(PropertyName="win")]
        public int WinCount { get; private set; }

        [JsonProperty(PropertyName="loss")]
        public int LossCount { get; private set; }

        /// <summary>
        /// UserStats.LatestBattleRecord calls this constructor directly, while TotalBattleRecord
        /// gets its instance by deserializing the "win" and "loss" keys.
        /// </summary>
        public BattleRecord(int win,int loss){
            WinCount = win;
            LossCount = loss;
        }

        public override string ToString() {
            return string.Format("[Result W:{0}/L:{1}/T:{2}]", WinCount, LossCount, TotalCount );
        }
    }
}
