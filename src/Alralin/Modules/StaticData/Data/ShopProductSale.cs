/*
 * Holds the sale label and sale window that sit under a shop product's "sale" key. The start and
 * end timestamps are converted to DateTime each time they are read, in the same way as
 * ShopProduct.
 */
using System;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Newtonsoft.Json;
using Dortario.Utils.ExtensionMethods;

namespace Alralin.Modules.StaticData.Data
{
    public class ShopProductSale : IShopProductSale
    {
        [JsonProperty(PropertyName = "labelId")]
        public ProductLabel Label { get; private set; }
        
        [JsonProperty(PropertyName = "startAt")]
        private double startAt;
        
        [JsonProperty(PropertyName = "endAt")]
        private double endAt;
        
        public DateTime StartAt
        {
            get
            {
                return startAt.ConvertFromUnixTimestamp();
            }
        }

        public DateTime EndAt
        {
            get
            {
                return endAt.ConvertFromUnixTimestamp();
            }
        }

        public override string ToString()
        {
            return string.Format("[ShopProductSale Label:{0}, StartAt:{1}, EndAt:{2}]", Label, StartAt, EndAt);
        }
    }
}
