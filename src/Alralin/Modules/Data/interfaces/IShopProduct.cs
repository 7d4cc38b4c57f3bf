/*
 * Read-only shop product with several identifiers (ProductId, Number, ItemId and a string Id),
 * category, name, price, Enabled and Soldout flags, a StartAt to EndAt window, an Order value, and
 * a Sale typed as the concrete ShopProductSale.
 */
using System;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.StaticData.Data;

namespace Alralin.Modules.Data.interfaces
{
    public interface IShopProduct
    {
        int ProductId { get; }
        int Number { get; }
        int ItemId { get; }
        ProductCategory Category { get; }
        string Id { get; }
        string Name { get; }
        int Price { get; }
        bool Enabled { get; }
        bool Soldout { get; }
        DateTime StartAt { get; }
        DateTime EndAt { get; }
        ShopProductSale Sale { get; }
        int Order { get; }
    }
}
