/*
 * Action kind for a card RP entry: Create is 0, Dust is 1.
 */
namespace Alralin.Modules.Data.Enums
{
    public enum CardRpAction
    {
        Create = 0,
        Dust = 1,
    }
}
