/*
 * Holds a joker's level change and experience change as from/to pairs. Index 0 of each list backs
 * the From property and index 1 backs the To property, with the JSON names "level" and "exp".
 */
using System;
using System.Collections.Generic;
using Dortario.Utils.Logger;
using Newtonsoft.Json;

namespace Alralin.Modules.Game.Results
{
    [Serializable]
    public class JokerResult {

        /// <summary>
        /// The lists are kept by reference and not validated here; the getters do the checking when
        /// read.
        /// </summary>
        public JokerResult(List<int> level, List<int> exp) {
            Level = level;
            Exp = exp;
        }

        /// <summary>
        /// Exp and Level are checked separately, so ExpFrom can throw while LevelFrom succeeds. For
        /// Exp = [300, 450], ExpFrom is 300 and ExpTo is 450, while a one-entry list throws.
        /// </summary>
        public int ExpFrom {
            get {
                if (Exp.Count < 2) {
                    throw new Exception("Joker Result not set");
                } else {
                    return Exp [0];
                }
            }
        }

        public int ExpTo {
            get {
                if (Exp.Count < 2) {
                    throw new Exception("Joker Result not set");
                }
                else
                {
                    return Exp[1];
                }
            }
        }

        public int LevelFrom
        {
            get
            {
                if (Level.Count < 2)
                {
                    throw new Exception("Joker Result not set");
                }
                else
                {
                    return Level[0];
                }
            }
        }

        public int LevelTo
        {
            get
            {
                if (Level.Count < 2)
                {
                    throw new Exception("Joker Result not set");
                }
                else
                {
                    return Level[1];
                }
            }
        }

        [JsonProperty(PropertyName = "level")]
        public List<int> Level { get; private set; }

        [JsonProperty(PropertyName = "exp")]
        public List<int> Exp { get; private set; }
    }
}
