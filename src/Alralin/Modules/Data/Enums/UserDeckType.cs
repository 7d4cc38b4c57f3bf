/*
 * Player deck kinds, Normal as 0 and Event as 1.
 */
namespace Alralin.Modules.Data.Enums
{
    public enum UserDeckType
    {
        Normal = 0,
        Event = 1,
    }
}
