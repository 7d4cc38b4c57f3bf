/*
 * Keeps a flat list of the user's packs mirrored from a tome object, and sends open and
 * clear-status requests to the PackModule singleton. The constructor reads three tome arrays
 * ("cardPack", "goldFrame", "rpPack"), tagging each entry with its PackType. A change handler
 * rebuilds the list from the same three arrays in the same order and then raises OnChanged. A
 * successful open passes the received card ids to the inventory before the caller's callback runs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Inventory.Data;
using Alralin.Modules.Managers;

using Dortario.MageSDK.Tomes;
using Dortario.MageSDK.Utils;
using Dortario.Utils.Logger;

using Newtonsoft.Json.Linq;

namespace Alralin.Modules.Pack.Data
{
	public class PackList : IUserPacks
	{
		// Private Members
		private readonly List<IUserPack> packs = new List<IUserPack>();

		// Constructors
		public PackList(TomeObject data)
		{
			// Clearing first matters: without it, every tome change would append a second copy of
			// every pack.
			data.OnChanged += delegate
			{
				packs.Clear();
				ParseTome(PackType.CardPack, data["cardPack"] as TomeArray);
				ParseTome(PackType.GoldPack, data["goldFrame"] as TomeArray);
				ParseTome(PackType.RPPack, data["rpPack"] as TomeArray);

				// Listeners are told only after all three arrays are reparsed, so they never see a
				// half-built list.
				if (OnChanged != null)
				{
					OnChanged(this, EventArgs.Empty);
				}
			};
			
			ParseTome(PackType.CardPack, data["cardPack"] as TomeArray);
			ParseTome(PackType.GoldPack, data["goldFrame"] as TomeArray);
			ParseTome(PackType.RPPack, data["rpPack"] as TomeArray);
		}

		// Public Members
		public event EventHandler OnChanged;
		public ReadOnlyCollection<IUserPack> Packs
		{
			// This wraps the live list rather than a snapshot, so a held reference reflects later
			// rebuilds.
			get { return packs.AsReadOnly (); }
		}

		public bool HasNew
		{
			get { return packs.Any (x => x.IsNew); }
		}

		private void ParseTome(PackType type, TomeArray data)
		{
			foreach(JToken child in data.Children ())
			{
				// Entries without values, or that are not TomeObjects, are skipped silently.
				if (!child.HasValues)
				{
					continue;
				}

				TomeObject obj = child as TomeObject;
				
				if (obj == null) 
				{
					continue;
				}

				packs.Add(new Pack(type, obj));
			}
		}
		
		// Object override
		public override string ToString ()
		{
			return string.Format ("[PackList {0} {1}]", Packs.Count, Packs.FirstOrDefault ());
		}

		/// <summary>
		/// CardPack maps to "cardPack"; any other type returns its enum name, e.g. GoldPack gives
		/// "GoldPack".
		/// </summary>
		private string ConvertPackType(PackType type)
		{
			switch (type) 
			{
			case PackType.CardPack:
				return "cardPack";
			
			default:
				return type.ToString();
			}

		}


		// IUserPacks implementation
		public void Open(int packId, Action<IUserPackOpenResult, Exception> callback)
		{
			// Create sigle element list and call connected method
			Open(new List<int>{ packId }, delegate(List<IUserPackOpenResult> result, Exception error)
			{
				// The request carried one id, so only the first result is taken; a null list gives
				// a null result passed along with the error.
				IUserPackOpenResult singleResult = null;

				if (result != null)
				{
					singleResult = result[0];
				}

				callback(singleResult, error);
			});
		}

		public void Open(List<int> packIds, Action<List<IUserPackOpenResult>, Exception> callback)
		{
			Singleton<PackModule>.Instance.Open(packIds, delegate (List<IUserPackOpenResult> result, Exception error) 
			{
				// The inventory is touched only on success with a result; if the cast yields null
				// the update is skipped but the callback still runs.
				if (error == null && result != null)
				{
					// Update local inventory now, as soon as possible.
					// Waiting for a "server update" (in fact, fetching the inventory),
					// costs time + introduces timing issues with new cards and dusting
					Inventory.Data.Inventory inv = UserDataManager.Instance.Inventory as Inventory.Data.Inventory;
					if(inv != null)
					{
						foreach(IUserPackOpenResult packResult in result)
						{
							if(packResult.Cards != null && packResult.Cards.Count > 0)
							{
								// Only the card ids (dictionary keys) are checked; the counts are
								// not passed.
								inv.CheckCards(packResult.Cards.Keys.ToList());
							}
						}
					}
				}
				
				callback(result, error);
			});
		}

		public void ClearStatus (Action<Exception> callback)
		{
			Singleton<PackModule>.Instance.ClearStatus (callback);
		}
	}
}
