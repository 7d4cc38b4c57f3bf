/*
 * Turns one entry of a user's recent battle list into a typed record with date, battle type,
 * opponent name and id, result and a CPU flag.
 */
using System;

using Dortario.MageSDK.MageClient;
using Dortario.MageSDK.Tomes;
using Dortario.Utils.Logger;
using Dortario.Utils.ExtensionMethods;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.User.Data
{
    public class BattleLog : global::Alralin.Modules.Data.interfaces.IBattleLog
    {
        // Variables
        public DateTime Date   { get; private set; }
        public BattleType Type {get; private set; }
        public string OpponentName {get; private set; }
        public string OpponentId   {get; private set; }
        public BattleResult Result {get; private set; }
        public bool IsCpu { get; private set; }

        // Constructors
        public BattleLog(JToken data)
        {
            // "timestamp" is read as a number and turned into a DateTime by the
            // ConvertFromUnixTimestamp extension.
            Date = data["timestamp"].ToObject<double>().ConvertFromUnixTimestamp();
            // Enum.Parse is called with ignoreCase true, so "win" and "WIN" match the same member.
            // An unknown name throws ArgumentException, which fails the whole entry.
            Type   = (BattleType) Enum.Parse(typeof(BattleType), data["type"].ToString(), true);
            // A missing key here makes the indexer return null, and the ToString call then throws.
            OpponentName   = data["opponentName"].ToString();
            OpponentId   = data["opponentId"].ToString();
            Result   = (BattleResult) Enum.Parse( typeof(BattleResult), data["result"].ToString(), true);
            IsCpu   = data["isCpu"].ToObject<bool>();
        }

        public override string ToString()
        {
            return string.Format("[BattleLog {0} - {1} - Opponent:{2} - Result:{3} - IsCpu:{4}]", Date, Type, OpponentName, Result, IsCpu);
        }
    }
}
