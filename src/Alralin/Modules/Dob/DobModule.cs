/*
 * Queries the server for dop and jop values: card rankings for a dop, joker rankings for a jop,
 * and the dop or jop figures for given card or joker ids. Each method builds a small JSON
 * argument, calls Command and converts the JSON result into typed collections before calling back.
 * The ranking methods call back with (list, error), while the lookup methods use (error, data).
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Dob.Data;
using Newtonsoft.Json.Linq;
using Dortario.MageSDK.MageClient;
using Dortario.MageSDK.Tomes;
using Dortario.Utils.Logger;
using Alralin.Modules.Ranking.Data;

namespace Alralin.Modules.Dob
{
	public class DobModule : Module<DobModule>
	{
		protected override string CommandPrefix {
			get { return "dob"; }
		}

		protected override List<string> Commands {
			get { return new List<string> { "getCardsDop", "getJokersJop", "getByDop", "getByJop" }; }
		}


		public void GetCardRankingByDop(int dop, Action<List<ICardRanking>, Exception> callback)
		{
			JObject data = new JObject () {
				{ "dop", dop }
			};
			
			Log.Debug (this + " Command: getByDop() ", data);
			
			Command ("getByDop", data, (error, result) => {
				if(error != null) {
					callback(null, error);
					return;
				}
				
				var cardRankings = new List<ICardRanking>();
				try {
					// The result is an object keyed by ids; the keys are dropped and the values
					// kept in enumeration order. If deserialization throws, the callback still
					// gets the empty list, paired with the exception.
					Dictionary<int, CardRanking> cRankings = result.ToObject<Dictionary<int, CardRanking>>();
					foreach(var cRank in cRankings) {
						cardRankings.Add(cRank.Value);
					}
				}
				catch(Exception e) {
					error = e;
				}

				callback(cardRankings, error);
			});
		}

		public void GetJokerRankingByJop(int jop, Action<List<IJokerRanking>, Exception> callback)
		{
			JObject data = new JObject () {
				{ "jop", jop }
			};
			
			Log.Debug (this + " Command: getByJop() ", data);
			
			Command ("getByJop", data, (error, result) => {
				if(error != null) {
					callback(null, error);
					return;
				}
				
				Log.Info("getByJop -> ", result);
				var jokerRankings = new List<IJokerRanking>();
				try {
					Dictionary<int, JokerRanking> jRankings = result.ToObject<Dictionary<int, JokerRanking>>();
					foreach(var jRank in jRankings) {
						jokerRankings.Add(jRank.Value);
					}
				}
				catch(Exception e) {
					error = e;
				}
				
				callback(jokerRankings, error);
			});
		}
		
		public void GetCardsDop (List<int> cards, Action<Exception, CardDop> callback)
		{
			Log.Debug (string.Format (this + " Command: GetCardsDop()", new object[] {}), null);
			
			JObject args = new JObject () { { "cardIds", new JArray (cards) } };
			Command ("getCardsDop", args, (error, result) => {
				if (error != null) {
					callback (error, null);
					return;
				}
				
				// A null result is not treated as an error: the callback receives null for both
				// arguments.
				if (result == null) {
					callback (null, null);
					return;
				}
				
				var cardDataObj = result as JObject;
				if (cardDataObj == null) {
					callback (new Exception ("Could not parse Card Dop"), null);
					return;
				}
				
				var cardDop = new CardDop ();
				foreach (var id_dop in cardDataObj) {
					// Keys are id strings, so {"12": 3} becomes 12 -> 3; int.Parse throws on a
					// non-numeric key, and that exception is not caught here.
					int id = int.Parse (id_dop.Key);
					int dop = id_dop.Value.ToObject<int> ();
					cardDop.Add (id, dop);
				}
				
				callback (null, cardDop);
			});
		}
		
		public void GetJokersJop (List<int> jokers, Action<Exception, JokerJop> callback)
		{
			Log.Debug (string.Format (this + " Command: GetJokersJop()", new object[] {}), null);
			
			JObject args = new JObject () { { "jokerIds", new JArray (jokers) } };
			Command ("getJokersJop", args, (error, result) => {
				if (error != null) {
					callback (error, null);
					return;
				}
				
				if (result == null) {
					callback (null, null);
					return;
				}
				
				var jokersDataObj = result as JObject;
				if (jokersDataObj == null) {
					callback (new Exception ("Could not parse Joker Jop"), null);
					return;
				}
				
				var jokerJop = new JokerJop ();
				foreach (var jId_jop in jokersDataObj) {
					var jopAbilities = new Dictionary<int, int> ();
					int jokerId = int.Parse (jId_jop.Key);
					// The joker is added before its abilities are read, so a joker whose value is
					// not an object stays in the map with an empty ability set.
					jokerJop.Add (jokerId, jopAbilities);
					
					var abilityJops = jId_jop.Value as JObject;
					if (abilityJops == null) {
						Log.Warning ("Could not pass Joker Abilities in GetJokersJop", null);
						continue;
					}
					foreach (var aId_jop in abilityJops) {
						// E.g. {"4": {"1": 10, "2": 7}} gives joker 4 with abilities 1 -> 10 and 2
						// -> 7.
						int abilityId = int.Parse (aId_jop.Key);
						int dop = aId_jop.Value.ToObject<int> ();
						jopAbilities.Add (abilityId, dop);
					}
					
					
				}
				
				callback (null, jokerJop);
			});
		}
	}
}
