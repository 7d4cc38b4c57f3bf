/*
 * Converts a static-data JSON document into typed game collections on a worker thread and hands
 * them back through a callback. The constructor wraps the input in a BackgroundParserData. That
 * object is the only state shared between the caller and the thread: ParsingTask fills its
 * properties one section at a time, and the callback receives the same object. Each section is
 * parsed on its own, so a missing section is logged and leaves its property null while the other
 * sections still fill. Several parse methods log and skip a bad item instead of giving up on the
 * whole section.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;
using Newtonsoft.Json.Linq;
using Dortario.Utils.Logger;

namespace Alralin.Modules.StaticData {
	public class BackgroundParser {

		public BackgroundParser (JToken data, Action<BackgroundParserData> callback) {
			BackgroundParserData parser = new BackgroundParserData(data);

			// The callback is tied to the task's Finished event, and the coroutine the task runs
			// ends only after the worker thread has stopped, so parser is fully written by then.
			Dortario.Utils.Task task = new Dortario.Utils.Task(StartParsing(parser), false);
			task.Finished += delegate {
				callback(parser);
			};

			task.Start();
		}

		/// <summary>
		/// Starts ParsingTask on a new thread and yields null on each step until the thread reports
		/// Stopped or Aborted. The thread is polled rather than joined, so the caller never blocks
		/// while parsing runs.
		/// </summary>
		IEnumerator StartParsing (BackgroundParserData data) {
			Thread thread = new Thread(ParsingTask); 
			thread.Start(data);

			while(thread.ThreadState != ThreadState.Stopped && thread.ThreadState != ThreadState.Aborted) {
				yield return null;
			}

			yield break;
		}

		/// <summary>
		/// Runs on the worker thread. Sections are checked and parsed in a fixed order and written
		/// to parserData. A section whose key is missing or empty is logged as an error and its
		/// property keeps its default null. This method has no try block of its own.
		/// </summary>
		void ParsingTask (object data) {
			BackgroundParserData parserData = data as BackgroundParserData;

			// Indexing a missing key returns null, so HasData treats a missing key like an empty
			// one.
			if (HasData(parserData.Data, "cards") && HasData(parserData.Data, "cardText") ) {
				// Cards need both tables because ParseCardsJson looks up each card's text by its
				// id.
				parserData.Cards = ParseCardsJson (parserData.Data["cards"], parserData.Data["cardText"]);
			} else {
				Log.Error(this + " Can't parse Cards Data", parserData.Data);
			}

			if (HasData(parserData.Data, "cardRp") ) {
				parserData.CardRp = ParseCardsRPJson (parserData.Data["cardRp"]);
			} else {
				Log.Error(this + " Can't parse Cards RP Data", parserData.Data);
			}

			if (HasData(parserData.Data, "abilities") && HasData(parserData.Data, "abilitiesText") ) {
				parserData.Abilities = ParseAbilitiesJson (parserData.Data["abilities"], parserData.Data["abilitiesText"]);
			} else {
				Log.Error(this + " Can't parse Abilities Data", parserData.Data);
			}

			if (HasData(parserData.Data, "jokers") && HasData(parserData.Data, "jokersText") ) {
				parserData.Jokers = ParseJokersJson (parserData.Data["jokers"], parserData.Data["jokersText"]);
			} else {
				Log.Error(this + " Can't parse Jokers Data", parserData.Data);
			}

			if (HasData(parserData.Data, "packs")) {
				parserData.Packs = ParsePackJson (parserData.Data["packs"]);
			} else {
				Log.Error(this + " Can't parse Packs Data", parserData.Data);
			}

			if (HasData(parserData.Data, "missions-daily")) {
				parserData.MissionsDaily = ParseDailyMissionsJson (parserData.Data["missions-daily"]);
			} else {
				Log.Error(this + " Can't parse Daily Mission Data", parserData.Data);
			}

			if (HasData(parserData.Data, "missions-normal")) {
				parserData.MissionsNormal = ParseNormalMissionsJson (parserData.Data["missions-normal"]);
			} else {
				Log.Error(this + " Can't parse Normal Mission Data", parserData.Data);
			}

			if (HasData(parserData.Data, "ranks")) {
				parserData.Ranks = ParseRankJson (parserData.Data["ranks"]);
			} else {
				Log.Error(this + " Can't parse Ranks Data", parserData.Data);
			}

			if (HasData(parserData.Data, "ngWords")) {
				parserData.NGWords = ParseNGWordsJson (parserData.Data["ngWords"]);
			} else {
				Log.Error(this + " Can't parse NGWords Data", parserData.Data);
			}

			// Both shop lists hang on both keys: if either is missing or empty, neither ShopLimit
			// nor ShopProduct is set.
			if (HasData(parserData.Data, "shop") && HasData(parserData.Data, "shop-spendingLimit")) {
				parserData.ShopLimit = ParseShopLimitJson (parserData.Data["shop-spendingLimit"]);
				parserData.ShopProduct = ParseShopProductJson (parserData.Data["shop"]);
			} else {
				Log.Error(this + " Can't parse Shop Data", parserData.Data);
			}

			if (HasData(parserData.Data, "dob-rank")) {
				parserData.DobRank = ParseDobRankJson (parserData.Data["dob-rank"]);
			} else {
				Log.Error(this + " Can't parse DobRank Data", parserData.Data);
			}

			if (HasData(parserData.Data, "ranking-ap-schedule")) {
				parserData.ApRankingSchedules = ParseApRankingSchedule (parserData.Data["ranking-ap-schedule"]);
			} else {
				Log.Error(this + " Can't parse Ap Ranking Schedule Data", parserData.Data);
			}
			if (HasData(parserData.Data, "goldFrame")) {
				parserData.GoldFrameItems = ParseGoldFrameItems (parserData.Data["goldFrame"]);
			} else {
				Log.Error(this + " Can't parse Gold Frame Data", parserData.Data);
			}
		}

		/// <summary>
		/// HasValues is false for a plain scalar as well as for an empty object or array, so a key
		/// holding a string or number also counts as no data.
		/// </summary>
		private bool HasData (JToken data, string key) {
			JToken token = data[key];
			return token != null && token.HasValues;
		}

		/// <summary>
		/// Both tables deserialize into int-keyed dictionaries, so every JSON key must be an
		/// integer string. The result is keyed by card.CardId, and the text is looked up under the
		/// same id. A missing text entry makes the dictionary indexer throw, and so does a CardId
		/// already in the result; either way that card is skipped with a warning. A text entry
		/// present as JSON null deserializes to null and leaves the card untranslated.
		/// </summary>
		Dictionary<int, ICard> ParseCardsJson (JToken cardData, JToken cardTextData) {
			Dictionary<int, ICard> cards = new Dictionary<int, ICard>();

			Dictionary<int, CardData> cardDict = cardData.ToObject<Dictionary<int, CardData>>();
			Dictionary<int, CardTextLocalized> cardTextDict = cardTextData.ToObject<Dictionary<int, CardTextLocalized>>();

			foreach (KeyValuePair<int,  CardData> pair in cardDict) {

				try {
					ICard card = new Card(pair.Key, pair.Value);
					Card card2 = card as Card;

					CardTextLocalized localizedString = cardTextDict [card.CardId];

					if (localizedString != null && card2 != null) {
						card2.SetTranslation(localizedString);
					}

					cards.Add(card.CardId, card);

				} catch (Exception e) {
					Log.Warning(string.Format(this + " Data Parsing - Card '{0}' is not valid : {1} {2}", pair.Key, e, e.StackTrace));
				}
			}

			return cards;
		}

		List<ICardRp> ParseCardsRPJson (JToken cardData) {
			List<ICardRp> cardsRps = new List<ICardRp>();

			// Walks four nested levels. The discharge version name is used as written, the action
			// and type names are lowercased, and the rarity name is used as written, so a rate
			// sits at cardData[version][action][type][rarity]. A missing version, action or type
			// is logged only at debug level and skips that branch.
			foreach (CardDischargeVersion dischargeversion in Enum.GetValues(typeof(CardDischargeVersion))) {
				JToken dischargeVersionToken = cardData[dischargeversion.ToString()];
				if(dischargeVersionToken == null) {
					Log.Debug(this + " Card RP, Unknown " + dischargeversion);
					continue;
				}

				foreach (CardRpAction action in Enum.GetValues(typeof(CardRpAction))) {
					JToken actionToken = dischargeVersionToken[action.ToString().ToLower()];
					if(actionToken == null) {
						Log.Debug(this + " Card RP, Unknown " + action);
						continue;
					}

					foreach (CardRpType type in Enum.GetValues(typeof(CardRpType))) {
						JToken typeToken = actionToken[type.ToString().ToLower()];
						if(typeToken == null) {
							Log.Debug(this + " Card RP, Unknown " + type );
							continue;
						}

						foreach (CardRpRarity rarity in Enum.GetValues(typeof(CardRpRarity))) {

							// PR is never read or added, so each type present yields one CardRp
							// per remaining rarity value.
							if (rarity == CardRpRarity.PR) continue;

							// If the rarity key is missing or not convertible, the ToObject call
							// throws and the warning is logged. The entry is still added below
							// with rate 0.
							int rate = 0;
							try {
								rate = typeToken[rarity.ToString()].ToObject<int>();
							} catch (Exception e) {
								Log.Warning(string.Format(this + " Data Parsing - CardRP is not valid : {0} {1} {2} {3} {4} {5}", dischargeversion, action, type, rarity, e, e.StackTrace));
							}

							cardsRps.Add(new CardRp(action, rarity, type, dischargeversion, rate));
						}
					}
				}
			}

			return cardsRps;
		}

		/// <summary>
		/// Follows the same pattern as ParseCardsJson, but the Ability is built from the value
		/// alone. Both the text lookup and the result key use ability.Id, not the JSON key. A
		/// missing text entry or a repeated Id throws, and that ability is skipped.
		/// </summary>
		Dictionary<int, IAbility> ParseAbilitiesJson (JToken abilitiesData, JToken abilitiesTextData) {
			Dictionary<int, IAbility> abilities = new Dictionary<int, IAbility>();

			Dictionary<int, AbilityData> abilitiesDict = abilitiesData.ToObject<Dictionary<int, AbilityData>>();
			Dictionary<int, AbilityTextData> abilitiesTextDict = abilitiesTextData.ToObject<Dictionary<int, AbilityTextData>>();

			foreach( KeyValuePair<int, AbilityData> pair in abilitiesDict) {
				try {
					Ability ability = new Ability(pair.Value);

					AbilityTextData localizedString = abilitiesTextDict [ability.Id];

					if (localizedString != null && ability != null) {
						ability.SetTranslation(localizedString);
					}

					abilities.Add(ability.Id, ability);

				} catch (Exception e) {
					Log.Warning(string.Format(this + " Ability Parsing - Ability '{0}' is not valid : {1} {2}", pair.Value, e, e.StackTrace));
				}
			}

			return abilities;
		}

		List<IJoker> ParseJokersJson (JToken jokersData, JToken jokersTextData) {
			List<IJoker> jokers = new List<IJoker>();

			// Both tables are two-level maps with integer keys at each level.
			Dictionary<int, Dictionary<int, JokerData>> jokersDict = jokersData.ToObject<Dictionary<int, Dictionary<int, JokerData>>>();
			Dictionary<int, Dictionary<int, JokerTextData>> jokersTextDict = jokersTextData.ToObject<Dictionary<int, Dictionary<int, JokerTextData>>>();

			foreach( KeyValuePair<int, Dictionary<int, JokerData>> pair in jokersDict) {
				foreach (KeyValuePair<int, JokerData> pair2 in pair.Value) {

					try {
						Data.Joker joker = new Data.Joker (pair2.Value);
						// The text is found through the joker's own id and customId fields, not
						// through the outer and inner keys being iterated. If either level is
						// missing, the indexer throws and the joker is skipped.
						JokerTextData localizedString = jokersTextDict [pair2.Value.id][pair2.Value.customId];

						if (localizedString != null && joker != null) {
							joker.SetTranslation(localizedString);
						}

						jokers.Add(joker);
					} catch (Exception e) {
						Log.Warning(string.Format("[StaticDataModule] Joker Parsing - Joker '{0}':'{1}' is not valid : {2} {3}", pair.Key, pair2.Key, e, e.StackTrace));
					}
				}
			}

			return jokers;
		}

		List<IPack> ParsePackJson (JToken jokersData) {

			List<IPack> packs = new List<IPack>();

			// Only the values are kept and the integer keys are dropped; a pack whose constructor
			// throws is logged and left out.
			Dictionary<int, PackData> var = jokersData.ToObject<Dictionary<int,PackData>>();

			foreach (KeyValuePair<int, PackData> pair in var) {
				try {
					packs.Add(new Data.Pack(pair.Value));
				} catch (Exception e) {
					Log.Warning(string.Format(this + " Pack Parsing - Pack '{0}' is not valid : {1} {2}", pair.Value, e, e.StackTrace));
				}
			}

			return packs;
		}

		List<IRank> ParseRankJson (JToken rankData) {

			List<IRank> ranks = new List<IRank>();

			// Walks two levels of children and builds one Rank per second-level token. When
			// rankData is an object, each property value becomes one Rank; when it is an array of
			// arrays, each inner element does.
			foreach (JToken jsonRank in rankData.Children()) {
				foreach (JToken ja in jsonRank) {
					try {
						ranks.Add(new Rank(ja));
					} catch (Exception e) {
						Log.Warning(string.Format(this + " Data Parsing - Rank '{0}' is not valid : {1} {2}", ja["id"], e, e.StackTrace));
					}
				}
			}
			
			return ranks;
		}

		Dictionary<int, IMissionNormal> ParseNormalMissionsJson (JToken normalMissionsData) {

			Dictionary<int, IMissionNormal> missions = new Dictionary<int, IMissionNormal>();

			Dictionary<string, MissionNormal> normalMissions = new Dictionary<string, MissionNormal>();

			// A deserialization failure logs an error and returns the empty dictionary, so
			// MissionsNormal ends up empty rather than null in that case.
			try {
				normalMissions = normalMissionsData.ToObject<Dictionary<string, MissionNormal>>();
			} catch (Exception e) {
				Log.Error("Normal missions did not parse correctly", e);
				return missions;
			}

			foreach (KeyValuePair<string, MissionNormal> pair in normalMissions) {
				// Keys go through int.Parse outside the try, so a non-numeric key throws out of
				// this method. Two keys with the same number, such as "1" and "01", make Add
				// throw.
				missions.Add(int.Parse(pair.Key), pair.Value);
			}
			
			return missions;
		}

		/// <summary>
		/// Works like ParseNormalMissionsJson: it returns an empty dictionary on a deserialization
		/// failure and applies the same int.Parse rule to keys.
		/// </summary>
		Dictionary<int, IMissionDaily> ParseDailyMissionsJson (JToken dailyMissionsData) {
			Dictionary<int, IMissionDaily> missions = new Dictionary<int, IMissionDaily>();
			
			Dictionary<string, MissionDaily> dailyMissions = new Dictionary<string, MissionDaily>();

			try {
				dailyMissions = dailyMissionsData.ToObject<Dictionary<string, MissionDaily>>();
			} catch (Exception e) {
				Log.Error("Daily missions did not parse correctly", e);
				return missions;
			}

			foreach (KeyValuePair<string, MissionDaily> pair in dailyMissions) {
				missions.Add(int.Parse(pair.Key), pair.Value);
			}
			
			return missions;
		}

		List<INGWord> ParseNGWordsJson (JToken wordsData) {
			List<INGWord> ngwords = new List<INGWord>();

			// Keys must be integer strings, and only the values are kept.
			Dictionary<int, NGWord> words = wordsData.ToObject<Dictionary<int,NGWord>>();

			foreach (KeyValuePair<int, NGWord> pair in words) {
				ngwords.Add(pair.Value);
			}
			return ngwords;
		}

		List<IShopLimit> ParseShopLimitJson (JToken productData) {
			// This deserialization has no try, unlike ParseShopProductJson, so a failure here
			// propagates to ParsingTask.
			Dictionary<int, ShopLimit> products = productData.ToObject<Dictionary<int, ShopLimit>>();

			List<IShopLimit> shopLimits = new List<IShopLimit>();

			foreach (ShopLimit product in products.Values) {
				shopLimits.Add(product);
			}

			return shopLimits;
		}

		List<IShopProduct> ParseShopProductJson (JToken productData) {
			List<IShopProduct> shopProducts = new List<IShopProduct>();
			// If deserialization fails, the exception is logged and an empty list is returned.
			try {
				Dictionary<string, ShopProduct> products = productData.ToObject<Dictionary<string, ShopProduct>>();

				foreach (ShopProduct product in products.Values) {
					shopProducts.Add(product);
				}
			} catch (Exception ex) {
				Log.Error(ex);
			}

			return shopProducts;
		}


		/// <summary>
		/// Keeps only the values; the string keys are dropped.
		/// </summary>
		List<IDobRank> ParseDobRankJson (JToken dobRankData) {
			List<IDobRank> dobRank = new List<IDobRank>();
			
			Dictionary<string, DobRank> dobRankDictionary = dobRankData.ToObject<Dictionary<string, DobRank>>();

			foreach (DobRank product in dobRankDictionary.Values) {
				dobRank.Add(product);
			}
			
			return dobRank;
		}

		/// <summary>
		/// Keeps only the values; the string keys are dropped.
		/// </summary>
		List<IRankingSchedule> ParseApRankingSchedule (JToken rankingScheduleData) {
			List<IRankingSchedule> rankingSchedule = new List<IRankingSchedule>();
			
			Dictionary<string, RankingSchedule> rankingScheduleDictionary = rankingScheduleData.ToObject<Dictionary<string, RankingSchedule>>();
			
			foreach (RankingSchedule schedule in rankingScheduleDictionary.Values) {
				rankingSchedule.Add(schedule);
			}
			
			return rankingSchedule;
		}

		/// <summary>
		/// Unlike the other string-keyed tables, the keys are kept, and entries are copied into a
		/// dictionary typed by the interface.
		/// </summary>
		Dictionary<string, IGoldFrameItem> ParseGoldFrameItems (JToken goldFrameData) {
			Dictionary<string, IGoldFrameItem> goldFrameItems = new Dictionary<string, IGoldFrameItem>();

			Dictionary<string, GoldFrameItem> goldFrameItemsDictionary = goldFrameData.ToObject<Dictionary<string, GoldFrameItem>>();

			foreach (KeyValuePair<string, GoldFrameItem> item in goldFrameItemsDictionary) {
				goldFrameItems.Add(item.Key, item.Value);
			}
			
			return goldFrameItems;
		}
	}

	/// <summary>
	/// Carries the input JSON to the worker thread and the parsed sections back to the callback.
	/// Each result property stays null until ParsingTask sets it, so a reader must handle null for
	/// any section that was missing or empty.
	/// </summary>
	public class BackgroundParserData {
		
		public BackgroundParserData (JToken data) {
			Data = data;
		}
		
		public JToken Data { get; private set; }
		
		public Dictionary<int, ICard> Cards { get; set; }
		public List<ICardRp> CardRp { get; set; }
		public Dictionary<int, IAbility> Abilities { get; set; }
		public List<IJoker> Jokers { get; set; }
		public List<IPack> Packs { get; set; }
		public List<IRank> Ranks { get; set; }
		public Dictionary<int, IMissionNormal> MissionsNormal { get; set; }
		public Dictionary<int, IMissionDaily> MissionsDaily { get; set; }
		public List<INGWord> NGWords { get; set; }
		public List<IShopLimit> ShopLimit { get; set; }
		public List<IShopProduct> ShopProduct { get; set; } 
		public List<IDobRank> DobRank { get; set; }
		public List<IRankingSchedule> ApRankingSchedules { get; set; }
		public Dictionary<string, IGoldFrameItem> GoldFrameItems { get; set; } 

		/// <summary>
		/// Shows only five of the collections, and the collection types' own ToString output
		/// appears rather than their contents; a null property formats as empty.
		/// </summary>
		public override string ToString () {
			return string.Format ("[BackgroundParserData Cards:{0}, Abilities:{1}, Jokers:{2}, Packs:{3}, Ranks:{4}]", Cards, Abilities, Jokers, Packs, Ranks);
		}

	}

}
