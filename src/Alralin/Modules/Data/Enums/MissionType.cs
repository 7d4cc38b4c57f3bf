/*
 * Mission kinds, Main as 0 and Daily as 1.
 */
namespace Alralin.Modules.Data.Enums
{
    public enum MissionType
    {
        Main = 0,
        Daily = 1,
    }
}
