/*
 * Labels for store products, with None as the zero default.
 */
namespace Alralin.Modules.Data.Enums
{
    public enum ProductLabel
    {
        None = 0,
        Recommandation = 1,
        Limited = 2,
        Sale = 3,
    }
}
