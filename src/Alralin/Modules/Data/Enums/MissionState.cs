/*
 * Mission progress states; NotStarted is -1, so InProgress is the zero default.
 */
namespace Alralin.Modules.Data.Enums
{
    public enum MissionState
    {
        NotStarted = -1,
        InProgress = 0,
        Completed = 1,
        Collected = 2,
    }
}
