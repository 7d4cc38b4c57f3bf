/*
 * Groups products under one ProductId, name and category, exposing them as a mutable List
 * alongside an Add method.
 */
using System.Collections.Generic;
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Data.interfaces
{
    public interface IShopProducts
    {
        int ProductId { get; }
        string Name { get; }
        ProductCategory Category { get; }
        List<IShopProduct> Products { get; }
        void Add(IShopProduct product);
    }
}
