/*
 * Where data comes from; Default is an alias for None, so both equal 0.
 */
namespace Alralin.Modules.Data.Enums
{
    public enum DataSource
    {
        None = 0,
        Default = None,
        Mock = 1,
        Mage = 2,
    }
}
