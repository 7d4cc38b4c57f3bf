/*
 * Converts between a flat card list with repeats and a card-id-to-count map, the two card shapes
 * deck code uses, and parses agent names case-insensitively.
 */
using System;
using System.Collections.Generic;
using Dortario.Utils.Logger;
using Alralin.Modules.Deck.Types;

namespace Alralin.Modules.Deck.Data {
	public static class DeckHelpers {
		public static Agent ParseAgent (string str)
		{
			return (Agent)Enum.Parse (typeof(Agent), str.ToUpperInvariant ());
		}
		
		public static Dictionary<int, int> ConvertDict (List<int> cards)
		{
			Dictionary<int, int> cardDict = new Dictionary<int,int> ();
			foreach (int card in cards) {
				if (!cardDict.ContainsKey (card)) {
					cardDict[card] = 1;
				}
				else {
					cardDict[card]++;
				}
			}
			return cardDict;
		}
		
		/// <summary>
		/// Output order follows dictionary enumeration, not the original list: ConvertDict([9,5,9])
		/// gives {9:2, 5:1}, which can expand back as [9,9,5]. A count of zero or less adds
		/// nothing.
		/// </summary>
		public static List<int> ConvertList (Dictionary<int, int> cards)
		{
			var cardList = new List<int> ();
			foreach (var cardEntry in cards) {
				for (int i = 0; i < cardEntry.Value; i++) {
					cardList.Add (cardEntry.Key);
				}
			}
			return cardList;
		}
	}
}
