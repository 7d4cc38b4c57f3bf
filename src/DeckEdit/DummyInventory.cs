/*
 * Keeps in-memory ticket counts per card rarity and gold status per card art id behind a lazily
 * created singleton. Turning a card gold the first time spends one ticket of its rarity, looked up
 * from static data. Later toggles only flip IsGoldEnabled and cost nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;
using UnityEngine;

namespace DeckEdit {
	public class Dummy_Inventory {
		/// <summary>
		/// One counter per CardRarity name, indexed by the rarity's integer value, all starting at
		/// zero.
		/// </summary>
		private List<Int32> Tickets;

		private Dummy_Inventory()
		{
			Tickets = new List<Int32>();
			var rarityCount = Enum.GetNames(typeof(CardRarity)).Length;

			for (var i = 0; i < rarityCount; i++)
			{
				Tickets.Add(0);
			}
		}

		private static Dummy_Inventory m_Instance = null;
		/// <summary>
		/// Static, so gold status is shared; an art id gets an entry only on its first paid
		/// conversion.
		/// </summary>
		private static Dictionary<Int32, Dummy_GoldStatus> DicGoldStatus = new Dictionary<Int32, Dummy_GoldStatus>();
		public static Dummy_Inventory Instance {
			get {
				if (m_Instance == null) {
					m_Instance = new Dummy_Inventory ();
				}
				return m_Instance;
			}
		}

		public Int32 GetTicketCount(CardRarity rarity)
		{
			return Tickets[(Int32)rarity];
		}

		public bool IsGold(Int32 cardIdArt)
		{
			if (DicGoldStatus.ContainsKey(cardIdArt))
			{
				return DicGoldStatus[cardIdArt].IsGold;
			}

			return false;
		}

		public bool IsGoldEnabled (Int32 cardIdArt)
		{
			if (DicGoldStatus.ContainsKey(cardIdArt))
			{
				return DicGoldStatus[cardIdArt].IsGoldEnabled;
			}

			return false;
		}

		public void SetGold(Int32 cardIdArt, bool isChangeGold, Action<Exception> callback)
		{
			// GOLDへの変更、且つ初ゴールドだった場合、チケットを１減らす.
			Exception result = null;
			// Example: with one ticket of the card's rarity, the first enable spends it and adds
			// an entry; a later disable leaves IsGold true, so re-enabling reuses the entry at no
			// cost. With no ticket, no entry is added and callback gets a new Exception; on
			// success it gets null.
			if (isChangeGold)
			{
				if (DicGoldStatus.ContainsKey(cardIdArt))
				{
					var goldStatus = DicGoldStatus[cardIdArt];
					goldStatus.IsGold = true;
					goldStatus.IsGoldEnabled = isChangeGold;
				}
				else
				{
					var card = StaticDataManager.Instance.GetCard(CardHelpers.GetStaticId(cardIdArt));
					if (ConsumptionTicket(card.Rarity, 1))
					{
						Dummy_GoldStatus goldStatus = new Dummy_GoldStatus();
						goldStatus.IsGold = true;
						goldStatus.IsGoldEnabled = isChangeGold;
						DicGoldStatus.Add(cardIdArt, goldStatus);
					}
					else
					{
						result = new Exception();
					}
				}
			}
			//	無効化の場合.
			else{
				// Disabling an art id with no entry does nothing.
				if (DicGoldStatus.ContainsKey(cardIdArt))
				{
					var goldStatus = DicGoldStatus[cardIdArt];
					goldStatus.IsGoldEnabled = isChangeGold;
				}
			}
			if (callback != null)
			{
				callback(result);
			}
		}

		public void AddTicket(CardRarity rarity)
		{
			var rarityTicketCount = this.Tickets[(int)rarity] + 1;

			// Capped at 99, so adding to 99 leaves 99.
			if (rarityTicketCount > 99)
			{
				rarityTicketCount = 99;
			}
			this.Tickets[(int)rarity] = rarityTicketCount;
		}

		private Boolean ConsumptionTicket(CardRarity rarity, Int32 count)
		{
			var result = false;
			var current = GetTicketCount(rarity);
			if (current >= count)
			{
				Tickets[(int)rarity] -= count;
				result = true;
			}
			return result;
		}
	}

	public class Dummy_GoldStatus{
		public Dummy_GoldStatus(){}
		public bool IsGold{get;set;}
		public bool IsGoldEnabled{get;set;}
	}
}
