/*
 * Holds one agent's usage and win counts, which Json.NET fills from the "usage" and "win" keys.
 * Stats.Parse copies each agent's dictionary key into AgentId after deserializing.
 */
using Dortario.MageSDK.MageClient;
using Dortario.MageSDK.Tomes;
using Dortario.Utils.Logger;

using Newtonsoft.Json;

namespace Alralin.Modules.User.Data
{
    public class AgentStats : global::Alralin.Modules.Data.interfaces.IAgentStats
    {
        // Variables
        public int AgentId{ get; set; }

        [JsonProperty(PropertyName = "usage")]
        public int Usage{ get; private set; }

        [JsonProperty(PropertyName = "win")]
        public int Win{ get; private set; }


        // Constructors
        public AgentStats() {}

        public override string ToString()
        {
            return string.Format("[AgentStats usage:{0}, win:{1}]", Usage, Win );
        }
    }
}
