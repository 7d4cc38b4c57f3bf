/*
 * Read-only sale marker: one ProductLabel plus a StartAt to EndAt window.
 */
using System;
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Data.interfaces
{
    public interface IShopProductSale
    {
        ProductLabel Label { get; }
        DateTime StartAt { get; }
        DateTime EndAt { get; }
    }
}
