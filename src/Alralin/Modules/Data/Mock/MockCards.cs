/*
 * Lazily loads cards from the cardInfoDB text resource into a static dictionary keyed by CardId,
 * building a MockCard for each entry of the data list. GetIds and GetById call Load only while the
 * dictionary is null. Entries that fail to parse or repeat an id make Add or the constructor
 * throw, and are logged and skipped.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System;
using System.Linq;
using Alralin.Modules.Data.interfaces;
using UnityEngine;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Data.Mock
{
	public class MockCards
	{

		private static Dictionary<int, ICard> cards;
		private static Func<ICard, int> bfc;

		private static void Load()
		{			
			Debug.Log("Load Cards From Mock Data");
			cards = new Dictionary<int, ICard>();
			TextAsset unityData = Resources.Load("Texts/cardInfoDB") as TextAsset;
			string dataAsJson = unityData.text;
			SimpleJSON.JSONNode parsedData = SimpleJSON.JSONNode.Parse(dataAsJson);
			SimpleJSON.JSONNode cardList = parsedData["_datalist"];

			for(int i = 0; i < cardList.Count; i++)
			{
				try
				{
					SimpleJSON.JSONNode jsonData = cardList[i];
					ICard card = new MockCard(jsonData);
					cards.Add(card.CardId, card);
				}
				catch(Exception e)
				{
					Log.Warning(string.Format("[Card] Mock Data Parsing - Card '{0}' is not valid : {1} {2}", cardList[i]["マスターID"], e, e.StackTrace));
				}
			}
			Debug.Log("Finished "+cards);
		}

		public static ReadOnlyCollection<int> GetIds(Func<ICard, bool> filter)
		{
			if (cards == null)
			{
				Load();
			}
			
			if (filter == null)
			{
				return cards.Keys.ToList().AsReadOnly();
			}
			// With a filter, returns the ids of the cards that pass it, in dictionary enumeration
			// order; a null filter returns every id. Either way the caller gets a new list copy.
			return cards.Values.Where(filter).Select(card => card.CardId).ToList().AsReadOnly();
		}
		
		public static ICard GetById(int cardId)
		{
			if (cards == null)
			{
				Load();
			}
			
			if (!cards.ContainsKey(cardId))
			{
				Debug.LogWarning(string.Format("Card '{0}' doesn't exist", cardId));
				return null;
			}
			
			return cards[cardId];
		}
	}
}
