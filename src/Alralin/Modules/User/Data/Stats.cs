/*
 * Keeps a parsed view of a user's stats tome: grade counts, gold frames used per card rarity, and
 * per-agent stats keyed by agent id. The constructor subscribes to the tome's change event, parses
 * once and validates. Each later change reparses all three parts and then raises OnChanged, so
 * listeners see the new values. Score is not cached; it is read from the tome on each access.
 */
using System;
using System.Collections.Generic;

using Dortario.MageSDK.MageClient;
using Dortario.MageSDK.Tomes;
using Dortario.Utils.Logger;
using Dortario.Utils.ExtensionMethods;
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.User.Data {
    public class Stats : global::Alralin.Modules.Data.interfaces.IStats {

        //Variables
        TomeObject statsTome;
        global::Alralin.Modules.Data.interfaces.IBattleGrade battleGrade;
        /// <summary>
        /// Every parse builds new dictionaries, so a dictionary taken from GoldFrames or AgentStats
        /// before a change keeps the old values.
        /// </summary>
        Dictionary<global::Alralin.Modules.Data.Enums.CardRpRarity, int> goldUsed;
        Dictionary<int, global::Alralin.Modules.Data.interfaces.IAgentStats> agentStats;

        public event EventHandler OnChanged;

        // Constructors
        public Stats(TomeObject stats) {
            statsTome = stats;
            // The handler reparses before firing OnChanged so listeners read updated data. If the
            // new tome content fails to parse, the exception escapes from this handler.
            statsTome.OnChanged += token => {
                Parse(statsTome);

                // Fire event
                if (OnChanged != null) {
                    OnChanged(this, System.EventArgs.Empty);
                }
            };

            Parse(statsTome);
            Validate();
        }

        private void Parse(TomeObject data) {
            /* Stats structure 

            {
               "userId": "...",
               "score": 0,
               "grades": { ... }, 
               "goldFrames": { 
                  "COMMON": 0,
                  "UC": 0,
                  "RARE": 0,
                  "LR": 0,
                  "SR": 0
               },     
               "agents": { ... }
            }

        */

            // Parse grades
            battleGrade = new global::Alralin.Modules.User.Data.BattleGrade(data["grades"]);

            // Parse goldFrames
            goldUsed = new Dictionary< global::Alralin.Modules.Data.Enums.CardRpRarity, int>();
            // Adds one entry per CardRpRarity member, looked up by the member's name. A missing
            // rarity counts as 0; for example, {"RARE":2} gives RARE 2 and every other rarity 0.
            // If "goldFrames" itself is missing, indexing the null result throws.
            foreach (global::Alralin.Modules.Data.Enums.CardRpRarity type in System.Enum.GetValues( typeof( global::Alralin.Modules.Data.Enums.CardRpRarity ) ) ) {
                int count = data[ "goldFrames" ][ type.ToString() ] != null ?
                    data[ "goldFrames" ][ type.ToString() ].ToObject<int>() :
                    0 ;

                goldUsed.Add( type, count );
            }

            // Parse agents
            agentStats = new Dictionary<int, global::Alralin.Modules.Data.interfaces.IAgentStats>();
            // Json.NET converts the "agents" object's string keys to int, so a key that is not
            // numeric makes the conversion throw.
            Dictionary<int, global::Alralin.Modules.User.Data.AgentStats> agents = data[ "agents" ].ToObject<Dictionary<int, global::Alralin.Modules.User.Data.AgentStats>>();

            foreach ( KeyValuePair<int, global::Alralin.Modules.User.Data.AgentStats> entry in agents ) 
            {
                // Copies the dictionary key into AgentId so each stored value carries its own
                // agent id.
                entry.Value.AgentId = entry.Key;
                agentStats.Add( entry.Key, entry.Value );
            }
        }


        /// <summary>
        /// Validate reads BattleGrades and Score. A missing "score" makes ToObject throw, and
        /// Validate rethrows that as an InvalidCastException carrying the original exception and
        /// stack trace.
        /// </summary>
        private void Validate() {
            try {
                Log.Debug(this + " Validate",
                    BattleGrades
                    + Score.ToString()
                );
            } catch (Exception exception) {
                throw new InvalidCastException(string.Format("User tome didn't parse correctly : {0} {1}", exception, exception.StackTrace));
            }
        }

        // Getters / Setters
        public int Score {
            // Read live from the tome each time, so it always reflects the latest data but throws
            // whenever "score" is missing.
            get { return statsTome["score"].ToObject<int>(); }
        }

        public global::Alralin.Modules.Data.interfaces.IBattleGrade BattleGrades {
            get { return battleGrade; }
        }

        public Dictionary<CardRpRarity, int> GoldFrames {
            get { return goldUsed; }
        }

        public Dictionary<int, global::Alralin.Modules.Data.interfaces.IAgentStats> AgentStats {
            get { return agentStats; }
        }

        // Overrides
        public override string ToString() {
            return "[Stats]";
        }

    } //End Stats
} //End Namespace
