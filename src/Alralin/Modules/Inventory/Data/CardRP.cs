/*
 * Holds the two RP amounts for one card, one for creating it and one for dusting it, read from the
 * JSON keys "create" and "dust". Inventory.GetRP returns these values in a dictionary keyed by
 * int.
 */
using System;
using Newtonsoft.Json;

namespace Alralin.Modules.Inventory.Data
{
    // RP Dust and Create Cost
    public class CardRP
    {
        public CardRP(int create, int dust)
        {
            CreateRP = create;
            DustRP = dust;
        }

        [JsonProperty(PropertyName = "create")]
        public int CreateRP { get; private set; }

        [JsonProperty(PropertyName = "dust")]
        public int DustRP { get; private set; }

        public override string ToString()
        {
            return String.Format("[CardRP Create:{0}, Dust:{1}]", CreateRP, DustRP);
        }
    }
}
