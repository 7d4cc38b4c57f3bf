/*
 * Card definition built from a raw CardData record: the constructor takes the id separately, and
 * SetData turns the record's text fields into enums through the CardHelpers parsers while copying
 * numeric fields as they are. A parser failure, a null battle point list or fewer than three
 * battle point levels makes the constructor throw, so no partly filled Card is ever returned.
 * Name, Text and TextFlavor are not in CardData and stay null until SetTranslation is called with
 * a CardTextLocalized record. Every property has a private setter, so after construction only
 * SetTranslation changes a Card.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;
using UnityEngine;

namespace Alralin.Modules.StaticData.Data
{
	public class Card : ICard
	{
		/// <summary>
		/// CardId comes from the caller, not from data.cardId, so the two values can differ.
		/// </summary>
		public Card(int id, CardData data)
		{
			CardId = id;
			SetData(data);
		}

		#region Properties

		public int CardId { private set; get; }

		public int CardNum { private set; get; }

		public CardVersion ReleaseVer { private set; get; }

		public CardDischargeVersion DischargeVer { private set; get; }

		public CardCategory Category { private set; get; }

		public CardColor Color { private set; get; }

		public CardRace Race { private set; get; }

		public CardRarity Rarity { private set; get; }

		public int Cost { private set; get; }

		public string DataId { private set; get; }

		public string TextureFileName { private set; get; }

		public string ArtChangeTexture { private set; get; }

		public int LimitNum { private set; get; }

		public int MinCardNum { private set; get; }

		public int MaxCardNum { private set; get; }

		public int BreakRP { private set; get; }

		public int DOB { private set; get; }

		public ReadOnlyCollection<int> BattlePoint { private set; get; }

		public ReadOnlyCollection<string> Abilities { private set; get; }

		public String Name { private set; get; }

		public String Text { private set; get; }

		public String TextFlavor { private set; get; }

		public long	ReleasedAt { private set; get; }

		#endregion

		/// <summary>
		/// Fields are assigned in the order written, so a FormatException from any CardHelpers
		/// parser stops the rest of the assignments.
		/// </summary>
		private void SetData(CardData data)
		{
			CardNum = data.cardNum;
			ReleaseVer = CardHelpers.ParseVersion(data.releaseVer);
			DischargeVer = CardHelpers.ParseDischargeVersion(data.dischargeVer);
			Category = CardHelpers.ParseCategory(data.category);
			Color = CardHelpers.ParseColor(data.color);
			Rarity = CardHelpers.ParseRarity(data.rarity);
			ReleasedAt = data.releasedAt;
			Cost = data.cp;
			DataId = data.id;
			TextureFileName = data.cardTexture;
			ArtChangeTexture = data.artChangeTexture;
			LimitNum = data.deckLimit;
			MinCardNum = data.minOwnLimit;
			MaxCardNum = data.maxOwnLimit;
			BreakRP = data.rp;
			// DOB is always 1, whatever the data record holds.
			DOB = 1;

			// If battlePoint is null, this call throws, which happens before the level check
			// below.
			BattlePoint = data.battlePoint.AsReadOnly();

			// A null abilityIds list throws inside the try and yields an empty collection, so
			// Abilities is never null once this step has run.
			try
			{
				Abilities = data.abilityIds.AsReadOnly();
			}
			catch
			{
				Abilities = new List<string>().AsReadOnly();
			}

			// Trigger and Intercept cards skip race parsing and keep Race at the enum's default
			// value. Every other category must carry a race label that ParseRace accepts.
			if (Category != CardCategory.Trigger && Category != CardCategory.Intercept)
			{
				Race = CardHelpers.ParseRace(data.race);
			}

			// At least three battle point levels are required. For example, a list of [1000, 2000]
			// throws here, even though every other field is already set.
			if (BattlePoint.Count < 3)
			{
				throw new System.IO.InvalidDataException("This card don't have 3 level properly defined");
			}
		}

		/// <summary>
		/// Kept apart from construction because the text comes from a CardTextLocalized record.
		/// Calling it again overwrites the earlier translation.
		/// </summary>
		public void SetTranslation(CardTextLocalized data)
		{
			Name = data.name;
			Text = data.description;
			TextFlavor = data.flavorText;
		}

		/// <summary>
		/// Name prints as empty until SetTranslation has run, because string.Format renders a null
		/// argument as an empty string.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[Card Id:{0}, Name:{1}, Category:{2}, Race:{3}, Rarity:{4}, Cost:{5}]", CardId, Name, Category, Race, Rarity, Cost);
		}
	}
}
