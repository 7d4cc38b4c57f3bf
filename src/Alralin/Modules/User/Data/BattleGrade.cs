/*
 * Reads a count for each battle grade from a JSON object keyed by the grade labels "S", "A+",
 * "A-", "B+", "B-", "C+", "C-" and "D". Each plus or minus label maps to the matching APlus,
 * AMinus and similar property.
 */
using Dortario.MageSDK.MageClient;
using Dortario.MageSDK.Tomes;
using Dortario.Utils.Logger;
using Dortario.Utils.ExtensionMethods;

namespace Alralin.Modules.User.Data
{
    public class BattleGrade : global::Alralin.Modules.Data.interfaces.IBattleGrade
    {
        // Variables
        public int S { get; private set; }
        public int APlus { get; private set; }
        public int AMinus { get; private set; }
        public int BPlus  { get; private set; }
        public int BMinus { get; private set; }
        public int CPlus  { get; private set; }
        public int CMinus { get; private set; }
        public int D { get; private set; }


        /// <summary>
        /// All eight keys must be present. A missing key makes the indexer return null, and calling
        /// ToObject on that throws, so a partial grades object fails construction.
        /// </summary>
        public BattleGrade( Newtonsoft.Json.Linq.JToken data ) 
        {
            S    = data["S"].ToObject<int>();
            APlus    = data["A+"].ToObject<int>();
            AMinus   = data["A-"].ToObject<int>();
            BPlus    = data["B+"].ToObject<int>();
            BMinus   = data["B-"].ToObject<int>();
            CPlus    = data["C+"].ToObject<int>();
            CMinus   = data["C-"].ToObject<int>();
            D   = data["D"].ToObject<int>();
        }

        public override string ToString()
        {
            return string.Format("[BattleGrade S:{0}, A+:{1}, A-:{2}, B+:{3}, B-:{4}, C+:{5}, C-:{6}, D:{7}]",
                S, APlus, AMinus, BPlus, BMinus, CPlus, CMinus, D );
        }
    }
}
