/*
 * Holds an AP outcome as from/to pairs: in Change and in Rank, index 0 backs the From property and
 * index 1 backs the To property. The three bonuses start at zero in the constructor and, like the
 * lists, have private setters mapped to JSON names through JsonProperty.
 */
using System;
using System.Collections.Generic;
using Dortario.Utils.Logger;
using Newtonsoft.Json;

namespace Alralin.Modules.Game.Results
{
    [Serializable]
    public class ApResult
    {

        /// <summary>
        /// The lists are stored by reference and are not checked here. A null list makes the
        /// getters below throw NullReferenceException when they read Count.
        /// </summary>
        public ApResult(List<int> change, List<int> rank)
        {
            Change = change;
            Rank = rank;
            DobBonus = 0;
            FriendBonus = 0;
            ConsecutiveWinBonus = 0;
        }

        /// <summary>
        /// Both lists need at least two entries: with fewer, the getter throws, and any extra
        /// entries are ignored. For Change = [120, 150], ApFrom is 120 and ApTo is 150.
        /// </summary>
        public int ApFrom
        {
            get
            {
                if (Change.Count < 2)
                {
                    throw new Exception("AP Result not set");
                }
                else
                {
                    return Change[0];
                }
            }
        }

        public int ApTo
        {
            get
            {
                if (Change.Count < 2)
                {
                    throw new Exception("AP Result not set");
                }
                else
                {
                    return Change[1];
                }
            }
        }

        public int RankFrom
        {
            get
            {
                if (Rank.Count < 2)
                {
                    throw new Exception("AP Result not set");
                }
                else
                {
                    return Rank[0];
                }
            }
        }

        public int RankTo
        {
            get
            {
                if (Rank.Count < 2)
                {
                    throw new Exception("AP Result not set");
                }
                else
                {
                    return Rank[1];
                }
            }
        }

        /// <summary>
        /// Serialized under the JSON name "count", not "change".
        /// </summary>
        [JsonProperty(PropertyName = "count")]
        public List<int> Change { get; private set; }

        [JsonProperty(PropertyName = "rank")]
        public List<int> Rank { get; private set; }

        [JsonProperty(PropertyName = "dobBonus")]
        public int DobBonus { get; private set; }

        [JsonProperty(PropertyName = "friendBonus")]
        public int FriendBonus { get; private set; }

        [JsonProperty(PropertyName = "consecutiveWinBonus")]
        public int ConsecutiveWinBonus { get; private set; }
    }
}
