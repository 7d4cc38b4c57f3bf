/*
 * Groups shop offers that share one product number, together with that group's name and category.
 */
using System.Collections.Generic;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.StaticData.Data
{
    public class ShopProducts : IShopProducts
    {
        /// <summary>
        /// Starts with an empty list. StaticDataModule.GetProducts fills it through Add.
        /// </summary>
        public ShopProducts(int productId, string name, ProductCategory category)
        {
            ProductId = productId;
            Name = name;
            Products = new List<IShopProduct>();
            Category = category;
        }
        
        public int ProductId { get; private set; }
        public string Name { get; private set; }
        public ProductCategory Category { get; private set; }
        public List<IShopProduct> Products { get; private set; }
        
        /// <summary>
        /// Appends without checking for duplicates, in call order.
        /// </summary>
        public void Add(IShopProduct product)
        {
            Products.Add(product);
        }
        
        public override string ToString()
        {
            return string.Format("[ShopProduct Id:{0}, Name:{1}, Items:{2}]", ProductId, Name, Products.Count);
        }
    }
}
