/*
 * Read-only pack entry: PackType, PackId, IsNew and IsTenjou flags, and a Timestamp.
 */
using System;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.StaticData.Data;

namespace Alralin.Modules.Data.interfaces
{
    public interface IUserPack
    {
        PackType Type { get; }
        int PackId { get; }
        bool IsNew { get; }
        bool IsTenjou { get; }
        DateTime Timestamp { get; }
    }
}
