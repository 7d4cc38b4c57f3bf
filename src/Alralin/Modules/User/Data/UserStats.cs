/*
 * Keeps a parsed view of a user's battle stats tome: the recent battle entries and three ranking
 * sections (AP, win–loss and event). Like Stats, the constructor subscribes to tome changes,
 * parses and validates, and each change reparses before raising OnChanged. The id, AP maxima,
 * streak counts and the total record are read from the tome on each access. LatestBattleRecord is
 * counted from the parsed recent battles.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Dortario.MageSDK.Tomes;
using Dortario.Utils.Logger;
using Newtonsoft.Json.Linq;

using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.User.Data {
    public class UserStats : global::Alralin.Modules.Data.interfaces.IUserStats {

        // Variables
        TomeObject userStatsTome;
        List<BattleLog> battleLogs;
        global::Alralin.Modules.Data.interfaces.IBattleRanking battleRankAp;
        global::Alralin.Modules.Data.interfaces.IBattleRankingWinLoss battleRankWin;
        global::Alralin.Modules.Data.interfaces.IBattleRankingEvents battleRankEvent;

        public event EventHandler OnChanged;

        // Constructors
        public UserStats(TomeObject userStats) {
            userStatsTome = userStats;
            userStatsTome.OnChanged += token => {
                Parse(userStatsTome);

                // Fire event
                if (OnChanged != null) {
                    OnChanged(this, System.EventArgs.Empty);
                }
            };

            Parse(userStatsTome);
            Validate();
        }

        private void Parse(TomeObject data) {
            // Parse battle logs
            battleLogs = new List<BattleLog>();
            // If "battleLog" is missing, indexing null throws before this check; only a missing
            // "lastGames" reaches the warning.
            JToken lastGames = data["battleLog"]["lastGames"];
            if (lastGames == null) {
                Log.Warning("BattleLogs can't be parsed!");
                // The early return leaves battleLogs empty and skips the ranking parse, so the
                // three rankings stay null on the first parse or keep the previous parse's
                // objects.
                return;
            }

            foreach (JToken game in lastGames.Children()) {
                // Null entries are skipped; for example, a list of entry, null, entry yields two
                // logs.
                if (game == null || game.Type == JTokenType.Null) {
                    continue;
                }

                // A malformed entry throws from BattleLog out of Parse, so the rankings are not
                // rebuilt on that pass.
                battleLogs.Add(new BattleLog(game));
            }

            // Parse rankings
            battleRankAp = new BattleRank(data["ranking"]["ap"]);
            battleRankWin = new BattleRankingWinLoss(data["ranking"]["winLoss"]);
            battleRankEvent = new BattleRankEvents(data["ranking"]["event"]);
        }

        /// <summary>
        /// Forces a read of every listed property through string concatenation, and rethrows any
        /// missing key or failed conversion as an InvalidCastException. ConsecutiveLoss and
        /// MaxConsecutiveLoss are not read here, so their keys are not checked at construction.
        /// </summary>
        private void Validate() {
            try {
                Log.Debug(this + " Validate",
                    Id
                    + MaxAp
                    + MaxRank
                    + ConsecutiveWin
                    + MaxConsecutiveWin
                    + BattleLogs
                    + TotalBattleRecord
                    + LatestBattleRecord
                    + RankAp
                    + RankEvent
                    + RankWin
                );
            } catch (Exception exception) {
                throw new InvalidCastException(string.Format("User tome didn't parse correctly : {0} {1}", exception, exception.StackTrace));
            }
        }

        // Getters / Setters
        public string Id {
            get { return userStatsTome["userId"].ToObject<string>(); }
        }

        public int MaxAp {
            get { return userStatsTome["ap"]["maxAp"].ToObject<int>(); }
        }

        public int MaxRank {
            get { return userStatsTome["ap"]["maxRank"].ToObject<int>(); }
        }

        public int ConsecutiveWin {
            get { return userStatsTome["battleLog"]["consecutive"]["win"].ToObject<int>(); }
        }

        public int ConsecutiveLoss {
            get { return userStatsTome["battleLog"]["consecutive"]["loss"].ToObject<int>(); }
        }

        public int MaxConsecutiveWin {
            get { return userStatsTome["battleLog"]["consecutive"]["maxWin"].ToObject<int>(); }
        }

        public int MaxConsecutiveLoss {
            get { return userStatsTome["battleLog"]["consecutive"]["maxLoss"].ToObject<int>(); }
        }

        public global::Alralin.Modules.Data.interfaces.IBattleRanking RankAp {
            get { return battleRankAp; }
        }

        public global::Alralin.Modules.Data.interfaces.IBattleRankingEvents RankEvent {
            get { return battleRankEvent; }
        }

        public global::Alralin.Modules.Data.interfaces.IBattleRankingWinLoss RankWin {
            get { return battleRankWin; }
        }

        public ReadOnlyCollection<global::Alralin.Modules.Data.interfaces.IBattleLog> BattleLogs {
            // Builds a new read-only copy on each read, so callers cannot change the internal
            // list, and a copy already taken is unaffected by later parses.
            get { return battleLogs.Cast<global::Alralin.Modules.Data.interfaces.IBattleLog>().ToList().AsReadOnly(); }
        }

        public global::Alralin.Modules.Data.interfaces.IBattleRecord TotalBattleRecord {
            // Deserialized from "battleLog.total" on each read, so it reflects the server's total
            // rather than the recent list.
            get { return userStatsTome["battleLog"]["total"].ToObject<BattleRecord>(); }
        }

        public global::Alralin.Modules.Data.interfaces.IBattleRecord LatestBattleRecord {
            get {
                // Counts only recent entries whose result is Win or Loss; any entry with another
                // result counts in neither, so it is left out of the total as well.
                return new BattleRecord(
                    BattleLogs.Count(x => x.Result == BattleResult.Win),
                    BattleLogs.Count(x => x.Result == BattleResult.Loss)
                );
            }
        }

        // Overrides
        public override string ToString() {
            return string.Format("[UserStats {0}]", Id);
        }

    }
}
