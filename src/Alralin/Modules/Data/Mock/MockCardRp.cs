/*
 * Holds a hard-coded list of four CardRp entries, created in code by Load rather than read from a
 * resource. GetCardRP calls Load only while the list is null and returns a read-only view of it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;

using UnityEngine;
using Dortario.Utils.Logger;


namespace Alralin.Modules.Data.Mock
{
	public class MockCardRp
	{

		private static List<ICardRp> cardRp;

		/// <summary>
		/// Load is public and builds a new list on every call, so calling it again discards the
		/// previous list and its entries.
		/// </summary>
		public static void Load()
		{
			cardRp = new List<ICardRp>();
			cardRp.Add(new CardRp(CardRpAction.Create,CardRpRarity.R,CardRpType.Normal,CardDischargeVersion.Basic,10));
			cardRp.Add(new CardRp(CardRpAction.Dust,CardRpRarity.UC,CardRpType.Normal,CardDischargeVersion.Basic,20));
			cardRp.Add(new CardRp(CardRpAction.Create,CardRpRarity.VR,CardRpType.Foil,CardDischargeVersion.First,30));
			cardRp.Add(new CardRp(CardRpAction.Dust,CardRpRarity.R,CardRpType.Foil,CardDischargeVersion.PR,40));
		}

		public static ReadOnlyCollection<ICardRp> GetCardRP()
		{
			if (cardRp == null)
			{
				Load();
			}
			return cardRp.AsReadOnly();
		}


	}
}
