/*
 * Serializable pair of a mission group id and an index, read from the "group" object of a mission
 * entry.
 */
using Newtonsoft.Json;

namespace Alralin.Modules.StaticData.Data
{
    [System.Serializable]
    public class MissionGroup
    {
        #region - Properties -

        [JsonProperty(PropertyName = "id")]
        public int Id { get; private set; }

        [JsonProperty(PropertyName = "index")]
        public int Index { get; private set; }

        #endregion


        #region - Methods -

        public override string ToString()
        {
            return string.Format("[MissionGroup Id: {0}, Index: {1}]", Id, Index);
        }

        #endregion
    }
}
