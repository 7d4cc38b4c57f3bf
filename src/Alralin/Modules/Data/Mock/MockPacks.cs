/*
 * Keeps the user's packs as an in-memory list. Buy and CompletePurchase check the pack id against
 * static data and append new CardPack entries. Open removes packs through PopPack, and ClearStatus
 * clears the new flag on every MockPack. Changes raise OnChanged and then report through the
 * callback. Add appends without notifying and is how MockUserDataManager seeds the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;

namespace Alralin.Modules.Data.Mock
{
    public class MockPacks : IUserPacks
    {
        public event EventHandler OnChanged;

        readonly List<IUserPack> packs = new List<IUserPack>();

        public MockPacks()
        {
            
        }

        public ReadOnlyCollection<IUserPack> Packs
        {
            // A read-only view over the live list, so it reflects later changes.
            get { return packs.AsReadOnly(); }
        }

        public bool HasNew
        {
            get { return packs.Any(x => x.IsNew); }
        }

        public void Open(int packId, Action<IUserPackOpenResult, Exception> callback)
        {
            var pack = PopPack(packId); // Retrieve a pack; pop it from the pack list
            // PopPack has already removed the pack and raised OnChanged. The Remove below only
            // drops a further occurrence of the same instance, and OnChanged is raised again. An
            // unknown id is not an error here: the callback still gets null, null.
            if (pack != null)
            {
                // Remove this packId
                packs.Remove(pack);
                if (this.OnChanged != null)
                    this.OnChanged(this, EventArgs.Empty);
            }

            callback(null, null);
        }

        /// <summary>
        /// Opens in order and stops at the first unknown id, leaving earlier packs removed. No open
        /// results are built; success passes null for the list.
        /// </summary>
        public void Open(List<int> packIds, Action<List<IUserPackOpenResult>, Exception> callback)
        {
            foreach (var packId in packIds)
            {
                var pack = PopPack(packId);
                if (pack == null)
                {
                    callback(null, new Exception("This pack doesn't exist"));
                    return;
                }
                else
                {
                    packs.Remove(pack);
                    if (this.OnChanged != null)
                        this.OnChanged(this, EventArgs.Empty);
                }
            }

            callback(null, null);
        }

        public void ClearStatus(Action<Exception> callback)
        {
            // Iterates the read-only view of the live list; entries that are not MockPack are left
            // as they are. OnChanged is raised even when nothing changed.
            foreach (var item in Packs)
            {
                var pack = item as MockPack;
                if (pack != null && pack.IsNew == true)
                {
                    pack.ChangeStatus();
                }
            }

            if (OnChanged != null)
                OnChanged(this, EventArgs.Empty);

            callback(null);
        }

        public void Buy(int packId, int count, Action<System.Exception> callback)
        {
            // #1 Check if this packId exists
            if (StaticDataManager.Instance.GetPack(packId) == null)
            {
                callback(new Exception("InvalidId"));
                return;
            }

            // #2 Store the new packs
            for (int i = 0; i < count; i++)
            {
                // A count of zero or less adds nothing but still raises OnChanged and reports
                // success.
                packs.Add(new MockPack(packId, PackType.CardPack));
            }

            if (OnChanged != null)
                OnChanged(this, EventArgs.Empty);

            callback(null);
        }

        /// <summary>
        /// Adds exactly one pack for a known id and reports true, or reports false with the error
        /// for an unknown id.
        /// </summary>
        public void CompletePurchase(int packId, string productId, string receipt, StoreType store, Action<bool, Exception> callback)
        {
            // #1 Check if this packId exists
            if (StaticDataManager.Instance.GetPack(packId) == null)
            {
                callback(false, new Exception("InvalidId"));
                return;
            }

            // #2 Store the new pack
            packs.Add(new MockPack(packId, PackType.CardPack));

            if (OnChanged != null)
                OnChanged(this, EventArgs.Empty);

            callback(true, null);
        }

        public void Add(IUserPack pack)
        {
            // No OnChanged here, unlike the other mutators.
            packs.Add(pack);
        }

        // Retrieve a pack; pop it from the pack list
        IUserPack PopPack(int packId)
        {
            // First throws when no pack matches, and the catch turns that, or any other exception,
            // into null. Only the first matching pack is removed, so of two packs with id 1, one
            // remains.
            try
            {
                var first = packs.First(x => x.PackId == packId);
                if (first != null)
                {
                    // Remove this packId
                    packs.Remove(first);
                    if (this.OnChanged != null)
                        this.OnChanged(this, EventArgs.Empty);
                }

                return first;
            }
            catch
            {
                return null;       
            }
        }
    }
}
