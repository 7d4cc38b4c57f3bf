/*
 * Reads deck definitions from a JSON text resource and sorts them into starter, tutorial and CPU
 * groups, each held as a MockDecks. Loading happens once, on the first GetDecks call, and the
 * static dictionary is reused afterwards. MockStaticDeck turns one JSON entry into a read-only
 * deck holding its id, name and card ids.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using SimpleJSON;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Data.Mock
{
	public class MockStaticDecks
	{
		static Dictionary<StaticDeckType, IDecks> decks;

		private static void Load()
		{
			Debug.Log("Load Jokers From Mock Data");
			// The dictionary is assigned before the asset is read, so if anything below throws,
			// later calls see a non-null dictionary and do not run Load again.
			decks = new Dictionary<StaticDeckType, IDecks>();

			TextAsset staticDeckAsset = Resources.Load("Texts/CPUDeckDB") as TextAsset;
			string jsonText = staticDeckAsset.text;
			
			JSONNode  jsonObject = JSONNode.Parse(jsonText);
			JSONNode itemList = jsonObject["_datalist"];

			MockDecks starter = new MockDecks();
			MockDecks tutorial = new MockDecks();
			MockDecks cpu = new MockDecks();
			
			for (int i = 0; i < itemList.Count; i++)
			{
				try
				{
					IDeck item = new MockStaticDeck(itemList[i]);
					// Grouping goes by index in the data list: index 0 becomes starter, 1 to 4
					// tutorial, and 5 onward CPU. A failed parse at index 2 leaves tutorial with
					// three decks instead of four, and the next entry is not moved up.
					if (i == 0)
					{
						starter.Add(item);
					}
					else if (i > 0 && i < 5)
					{
						tutorial.Add(item);
					}
					else
					{
						cpu.Add(item);
					}
				}
				catch (Exception cardParsingException)
				{
					// An entry that fails to parse is logged and skipped, and the loop goes on
					// with the next index.
					Log.Warning(string.Format("[Card] Mock Data Parsing - Joker '{0}' is not valid : {1} {2}", itemList[i]["JokerID"], cardParsingException, cardParsingException.StackTrace));
				}
			}

			decks.Add(StaticDeckType.Starter, starter);
			decks.Add(StaticDeckType.Tutorial, tutorial);
			decks.Add(StaticDeckType.CPU, cpu);

			Debug.Log("Finished "+decks);
		}

		public static IDecks GetDecks(StaticDeckType type)
		{
			if (decks == null)
			{
				Load();
			}
			// Only the three types added in Load exist as keys; any other StaticDeckType value
			// throws KeyNotFoundException.
			return decks[type];
		}
	}

	public class MockStaticDeck:IDeck
	{
		private int deckId;
		private string name;
		private ReadOnlyCollection<int> cards;
		private int agentId;
		private int jokerAbilityId;
		private bool isValid;

		/// <summary>
		/// The deck id and name come from the "ID" key and the name key shown, and each element of
		/// the "card" array is read as an int, in order.
		/// </summary>
		public MockStaticDeck(JSONNode data)
		{
			deckId = data["ID"].AsInt;
			name = data["デッキ名"];

			List<int> ids = new List<int>();
			foreach (JSONData cardIdData in data["card"].AsArray)
			{
				ids.Add(cardIdData.AsInt);
			}
			cards = ids.AsReadOnly();
		}

		public int DeckId
		{
			get { return deckId; }
		}

		public string Name
		{
			get { return name; }
		}

		public ReadOnlyCollection<int> Cards
		{
			get { return cards; }
		}

		public int AgentId
		{
			get { return agentId; }
		}

		public int JokerAbilityId
		{
			get { return jokerAbilityId; }
		}

		public bool IsValid
		{
			get { return isValid; }
		}
	}
}
