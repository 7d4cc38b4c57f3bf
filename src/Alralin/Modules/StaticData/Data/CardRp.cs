/*
 * Immutable record of an RP value for one combination of action, rarity, type and discharge
 * version. The constructor fixes all five values, the private setters prevent any later change,
 * and ToString prints them in constructor order.
 */
using System;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;
using UnityEngine;

namespace Alralin.Modules.StaticData.Data
{
	public class CardRp : ICardRp
	{
		#region Constructor

		public CardRp(CardRpAction action, CardRpRarity rarity, CardRpType type, CardDischargeVersion version, int rp)
		{
			Action = action;
			Rarity = rarity;
			Type = type;
			Version = version;
			RP = rp;
		}

		#endregion

		#region ICardRp

		public CardRpAction	Action			{ private set; get; }
		public CardRpRarity	Rarity			{ private set; get; }
		public CardRpType	Type			{ private set; get; }
		public CardDischargeVersion	Version	{ private set; get; }
		public int			RP				{ private set; get; }

		#endregion

		public override string ToString ()
		{
			return string.Format ("[CardRp {0} {1} {2} {3} {4}]", Action, Rarity, Type, Version, RP);
		}
	}
}
