/*
 * Six rarity tiers for card RP entries, numbered 0 through 5 from C to PR.
 */
namespace Alralin.Modules.Data.Enums
{
    public enum CardRpRarity
    {
        C  = 0,
        UC = 1,
        R  = 2,
        VR = 3,
        SR = 4,
        PR = 5,
    }
}
