/*
 * Constants for loading agent bust-up prefabs, where {0} takes the two-digit agent ID.
 */
namespace General
{
    public class AgentDefine
    {
		public static readonly string AGENT_IMAGE_PREFAB_PATH = "Prefabs/Character/Bustup/bustup_{0}_00_00";
        public static readonly string AGENT_SHADOW_OBJECT_NAME = "shadow";
    }
}
