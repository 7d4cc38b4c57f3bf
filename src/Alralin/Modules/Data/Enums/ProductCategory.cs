/*
 * Store product categories start at 1, so a zero value matches no named member.
 */
namespace Alralin.Modules.Data.Enums
{
    public enum ProductCategory
    {
        CardPack = 1,
        CardSet = 2,
        Story = 3,
    }
}
