/*
 * Two daily mission kinds: Normal is 0 and Pickup is 1.
 */
namespace Alralin.Modules.StaticData.Data
{
    public enum MissionDailyType
    {
        Normal,
        Pickup,
    }
}
