/*
 * Models one shop offer read from JSON with Newtonsoft.Json. The serialized fields stay private,
 * and the public properties derive their values from them on every read. The product group number
 * comes from the dot-separated Id. The display name is chosen by the current game language. The
 * dates are converted from Unix timestamps. The category, item and quantity all come from the
 * first entry of the nested items map. The parsing properties log and return fallbacks instead of
 * throwing, so one bad record does not stop callers that list many products.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Newtonsoft.Json;
using Dortario.Utils.ExtensionMethods;
using Dortario.Utils.Logger;

namespace Alralin.Modules.StaticData.Data
{
    [Serializable]
    public class ShopProduct : IShopProduct
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; private set; }
        
        [JsonProperty(PropertyName = "name")]
        private Dictionary<string, string> names;
        
        [JsonProperty(PropertyName = "price")]
        public int Price { get; private set; }
        
        [JsonProperty(PropertyName = "startAt")]
        private double startAt;
        
        [JsonProperty(PropertyName = "endAt")]
        private double endAt;
        
        [JsonProperty(PropertyName = "isEnabled")]
        public bool Enabled { get; private set; }
        
        [JsonProperty(PropertyName = "isSoldOut")]
        public bool Soldout { get; private set; }
        
        [JsonProperty(PropertyName = "items")]
        private Dictionary<string, Dictionary<int, int>> items;
        
        [JsonProperty(PropertyName = "sale")]
        public ShopProductSale Sale { get; private set; }
        
        [JsonProperty(PropertyName = "order")]
        public int Order { get; private set; }
        
        /// <summary>
        /// Takes the fifth dot-separated segment of Id as an integer, so "a.b.c.d.7" gives 7. An Id
        /// with fewer than five segments, or a non-numeric fifth segment, logs a warning and
        /// returns 1. StaticDataModule.GetProducts groups offers by this value.
        /// </summary>
        public int ProductId
        {
            get
            {
                try
                {
                    return int.Parse(Id.Split('.')[4]);
                }
                catch (Exception error)
                {
                    Log.Warning("Product Id Parsing error : " + Id, error);
                    return 1;
                }
            }
        }

        /// <summary>
        /// Looks up the name for the language from GameSettings.GetLanguage(). If there is no entry
        /// for that language, it returns an empty string rather than another language's name.
        /// </summary>
        public string Name
        {
            get
            {
                if (!names.ContainsKey(GameSettings.GetLanguage()))
                    return String.Empty;
                
                return names[GameSettings.GetLanguage()];
            }
        }

        /// <summary>
        /// Converts the raw timestamp on every read. Nothing is cached, so the stored double is the
        /// only state.
        /// </summary>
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

        /// <summary>
        /// Parses the first key of items into ProductCategory, ignoring case. If items is empty or
        /// the key is not an enum member, it logs an error and falls back to CardPack.
        /// </summary>
        public ProductCategory Category
        {
            get
            {
                try
                {
                    var type = typeof(ProductCategory);
                    var name = items.First().Key;
                    var productCategory = (ProductCategory)Enum.Parse(type, name, true);
                    return productCategory;
                }
                catch (Exception error)
                {
                    Log.Error("ShopProduct Parse Category", error);
                    return ProductCategory.CardPack;
                }
            }
        }

        /// <summary>
        /// Reads the first inner entry of the first item. For items {"cardPack": {12: 3}}, Number
        /// is 3 and ItemId is 12. Empty maps log an error and give 0.
        /// </summary>
        public int Number
        {
            get
            {
                try
                {
                    var firstItem = items.First();
                    var numberIndex = firstItem.Value.First();
                    return numberIndex.Value;
                }
                catch (Exception error)
                {
                    Log.Error("ShopProduct Parse Number", error);
                    return 0;
                }
            }
        }

        /// <summary>
        /// Returns the key of the same first inner entry that Number reads its value from.
        /// </summary>
        public int ItemId
        {
            get
            {
                try
                {
                    var firstItem = items.First();
                    var numberIndex = firstItem.Value.First();
                    return numberIndex.Key;
                }
                catch (Exception error)
                {
                    Log.Error("ShopProduct Parse ItemId", error);
                    return 0;
                }
            }
        }
        
        /// <summary>
        /// Calls Category, ItemId and Number, so each call on a malformed product logs their parse
        /// errors again.
        /// </summary>
        public override string ToString()
        {
            return string.Format("[ShopProduct Id:{0}, Price:{1}, Start:{2}, End:{3}, Category:{4}, Item:{5}, Number:{6}, Order:{7}]",
                Id, Price, StartAt, EndAt, Category, ItemId, Number, Order);
        }
    }
}
