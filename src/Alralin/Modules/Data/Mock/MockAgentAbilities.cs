/*
 * Lazily loads joker records from the JokerInfoDB text resource into one static list, building a
 * MockAgentAbility for each entry of its joker array. GetAll and GetById share that list and call
 * Load only while it is still null, so later calls reuse the parsed entries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Alralin.Modules.Data.interfaces;
using UnityEngine;

namespace Alralin.Modules.Data.Mock
{
	public class MockAgentAbilities
	{
		private static List<IJoker> jokers;

		private static void Load()
		{			
			Debug.Log("Load Jokers From Mock Data");
			jokers = new List<IJoker>();
			TextAsset unityData = Resources.Load("Texts/JokerInfoDB") as TextAsset;
			string dataAsJson = unityData.text;
			SimpleJSON.JSONNode parsedData = SimpleJSON.JSONNode.Parse(dataAsJson);
			SimpleJSON.JSONNode abilityList = parsedData["_jokerlist"];

			for(int i = 0; i < abilityList.Count; i++)
			{
				// An entry whose constructor throws is logged with its JokerID and skipped, so one
				// malformed record does not stop the rest from loading.
				try
				{
					SimpleJSON.JSONNode jsonData = abilityList[i];
					IJoker joker = new MockAgentAbility(jsonData);
					jokers.Add(joker);
				}
				catch(System.Exception e)
				{
					Dortario.Utils.Logger.Log.Warning(string.Format("[Card] Mock Data Parsing - Joker '{0}' is not valid : {1} {2}", abilityList[i]["JokerID"], e, e.StackTrace));
				}
			}
			Debug.Log("Finished "+jokers);
		}

		public static ReadOnlyCollection<IJoker> GetAll()
		{
			if (jokers == null)
			{
				Load();
			}
			return jokers.AsReadOnly();
		}

		public static IJoker GetById(int jokerId, int customId)
		{
			if (jokers == null)
			{
				Load();
			}

			try
			{
				// Returns the first joker matching both ids; when none matches, First throws
				// InvalidOperationException, which is caught below to log a warning and return
				// null.
				return jokers.Where(info => info.JokerId == jokerId && info.CustomId == customId).First();
			}
			catch (System.InvalidOperationException e)
			{
				Debug.LogWarning(string.Format("Joker '{0}' '{1}' doesn't exist : "+e, jokerId, customId, e));
				return null;
			}
		}
	}
}
