/*
 * Lazily loads abilities from the AbilityInfoDB text resource into two static dictionaries, one
 * keyed by name and one by id, which Load fills together. Each public lookup calls Load while its
 * dictionary is still null. An unknown key makes a lookup log a warning and return null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Alralin.Modules.Data.interfaces;
using UnityEngine;

namespace Alralin.Modules.Data.Mock
{
	public class MockCardAbilities
	{
		private static Dictionary<string, IAbility> abilitiesByName;
		private static Dictionary<int, IAbility> abilitiesByIds;

		private static void Load()
		{			
			Debug.Log("Load Cards From Mock Data");
			abilitiesByName = new Dictionary<string, IAbility>();
			abilitiesByIds = new Dictionary<int, IAbility>();
			TextAsset unityData = Resources.Load("Texts/AbilityInfoDB") as TextAsset;
			string dataAsJson = unityData.text;
			SimpleJSON.JSONNode parsedData = SimpleJSON.JSONNode.Parse(dataAsJson);
			SimpleJSON.JSONNode abilityList = parsedData["_abilitylist"];

			for(int i = 0; i < abilityList.Count; i++)
			{
				try
				{
					SimpleJSON.JSONNode jsonData = abilityList[i];
					IAbility ability = new MockCardAbility(jsonData);
					// The name is added before the id. A repeated name makes the first Add throw,
					// so the entry goes into neither dictionary. A repeated id with a new name
					// throws only on the second Add, which leaves that ability reachable by name
					// but not by id. In both cases the catch logs the entry.
					abilitiesByName.Add(ability.Name, ability);
					abilitiesByIds.Add(ability.Id, ability);
				}
				catch(System.Exception e)
				{
					Dortario.Utils.Logger.Log.Warning(string.Format("[Ability] Mock Data Parsing - Ability '{0}' is not valid : {1} {2}", abilityList[i]["ID"], e, e.StackTrace));
				}
			}
		}
		
		public static ReadOnlyCollection<int> GetIds()
		{
			if (abilitiesByIds == null)
			{
				Load();
			}
			// Returns a new list copied from the keys, so the caller gets a snapshot rather than a
			// live view of the dictionary.
			return abilitiesByIds.Keys.ToList().AsReadOnly();
		}
		
		public static IAbility GetById(int id)
		{
			if (abilitiesByIds == null)
			{
				Load();
			}
			
			if (!abilitiesByIds.ContainsKey(id))
			{
				Debug.LogWarning(string.Format("Ability '{0}' doesn't exist", id));
				return null;
			}
			
			return abilitiesByIds[id];
		}

		public static IAbility GetByName(string abilityName)
		{
			if (abilitiesByName == null)
			{
				Load();
			}

			if (!abilitiesByName.ContainsKey(abilityName))
			{
				Debug.LogWarning(string.Format("Ability '{0}' doesn't exist", abilityName));
				return null;
			}
			
			return abilitiesByName[abilityName];

		}
	}
}
