/*
 * Read-only pack list with a HasNew flag and OnChanged. Open takes either one pack id or a list of
 * ids; the list form returns a List of results. ClearStatus takes only a callback.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Data.interfaces
{
    public interface IUserPacks
    {
        event EventHandler OnChanged;

        bool HasNew { get; }
        ReadOnlyCollection<IUserPack> Packs { get; }
        void Open(int packId, Action<IUserPackOpenResult, Exception> callback);
        void Open(List<int> packIds, Action<List<IUserPackOpenResult>, Exception> callback);
        void ClearStatus(Action<Exception> callback);
    }
}
