/*
 * Read-only shop limit entry holding two integers, Age and Limit.
 */
namespace Alralin.Modules.Data.interfaces
{
    public interface IShopLimit
    {
        int Age { get; }
        int Limit { get; }
    }
}
