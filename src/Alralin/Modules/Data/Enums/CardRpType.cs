/*
 * RP variant of a card, Normal as 0 and Foil as 1.
 */
namespace Alralin.Modules.Data.Enums
{
    public enum CardRpType
    {
        Normal = 0,
        Foil = 1,
    }
}
