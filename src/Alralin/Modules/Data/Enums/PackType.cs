/*
 * Pack kinds, with None as the zero default ahead of CardPack, GoldPack and RPPack.
 */
namespace Alralin.Modules.Data.Enums
{
    public enum PackType
    {
        None = 0,
        CardPack = 1,
        GoldPack = 2,
        RPPack = 3,
    }
}
