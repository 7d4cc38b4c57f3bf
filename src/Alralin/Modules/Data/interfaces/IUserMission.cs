/*
 * One mission's id, category, pickup flag and settable State, with its value read and written
 * generically or as int.
 */
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Data.interfaces
{
    public interface IUserMission
    {
        int MissionId { get; }
        string Category { get; }
        MissionState State { get; set; }
        bool IsPickup { get; }

        void SetValue<T>(T value);
        T GetValue<T>();
        void SetValue(int value);
        int GetValue();
    }
}
