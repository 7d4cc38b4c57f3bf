/*
 * App store platform, iOS as 1 and Android as 2; zero matches no member.
 */
namespace Alralin.Modules.Data.Enums
{
    public enum StoreType
    {
        iOS = 1,
        Android = 2,
    }
}
