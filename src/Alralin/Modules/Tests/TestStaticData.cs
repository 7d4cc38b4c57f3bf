/*
 * Checks the loaded static data synchronously. Each test method queries StaticDataManager and
 * throws on the first missing or inconsistent result, so the constructor stops there and the final
 * debug line appears only when everything passed. Known ids must return data, out-of-range ids
 * must return null, and collections must be non-empty. The NG-word checks only log warnings, so
 * they never stop the run.
 */
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Tests
{
	public class TestStaticData
	{
		/// <summary>
		/// The methods run in this fixed order, and any exception propagates to whoever constructs
		/// the object. TestAbilities relies on TestCards having already confirmed that card 1
		/// exists.
		/// </summary>
		public TestStaticData()
		{
			TestCards();
			TestAbilities();
			TestJokers();
			TestPacks();
			TestRanks();
			TestCardRp();
			TestNGWords();

			TestMissions();

			Log.Debug("[Static Data] Test Complete !!!");
		}

		private void TestMissions()
		{
			// A count of zero or less is treated as a load failure for both mission lists.
			var missionsDaily = StaticDataManager.Instance.GetMissionsDaily();	
			if(missionsDaily.Count <= 0)
			{
				throw new System.Exception("Cannot load daily missions");
			}

			var missionsNormal = StaticDataManager.Instance.GetMissionsNormal();
			if(missionsNormal.Count <= 0)
			{
				throw new System.Exception("Cannot load normal missions");
			}
		}

		private void TestCards()
		{
			ICard card = StaticDataManager.Instance.GetCard(1);
			if(card == null)
			{
				throw new System.Exception("Cannot load card 1 from static data");
			}

			if(StaticDataManager.Instance.GetCard(123456789) != null)
			{
				throw new System.Exception("Can load card with a broken id from static data");
			}

			// load filtered normal cards
			var normalCards = StaticDataManager.Instance.GetCardIds();
			// With true as the second argument, the test expects a strictly larger set than the
			// default call. For example, 400 normal and 450 total passes, while 450 and 450
			// throws.
			var allCards = StaticDataManager.Instance.GetCardIds(null, true);

			if(normalCards.Count == 0)
			{
				throw new System.Exception("Can't load static cards Ids");
			}
			if(allCards.Count == 0)
			{
				throw new System.Exception("Can't load all the static cards Ids");
			}
			if(normalCards.Count >= allCards.Count)
			{
				throw new System.Exception( "More normal card than the total amount of cards, " + normalCards.Count + " > " + allCards.Count);
			}


			// load PR cards
			
			var prCards = StaticDataManager.Instance.GetCardIds(x => x.DischargeVer == StaticData.Types.CardDischargeVersion.PR);
			var allPrCards = StaticDataManager.Instance.GetCardIds(x => x.DischargeVer == StaticData.Types.CardDischargeVersion.PR, true);

			// The filtered PR count must lie between 1 and 49. Exactly 50 or more fails even if
			// the data is otherwise loaded.
			if(prCards.Count == 0 || prCards.Count >= 50)
			{
				throw new System.Exception("Can't filter by PRCards");
			}
			if(allPrCards.Count == 0)
			{
				throw new System.Exception("Can't filter by PRCards + all");
			}
			// As with all cards, passing true must return strictly more PR cards than the default
			// call.
			if(prCards.Count >= allPrCards.Count)
			{
				throw new System.Exception( "More normal PR cards than the total amount of PR cards, " + prCards.Count + " > " + allPrCards.Count);
			}
		}

		private void TestAbilities()
		{
			// Card 1 is used without a null check because TestCards has already thrown if it were
			// missing.
			var card = StaticDataManager.Instance.GetCard(1);

			// Abilities are looked up by their full name string, so this key must match the static
			// data exactly.
			IAbility ability = StaticDataManager.Instance.GetAbility("腐食する街SP２");
			if(ability == null)
			{
				throw new System.Exception("Cannot load ability 腐食する街SP２ from static data");
			}
			// The same name with extra text appended must not resolve, which shows the lookup is
			// not a prefix match.
			if(StaticDataManager.Instance.GetAbility("腐食する街SP２ with wrong name") != null)
			{
				throw new System.Exception("Can load ability with a broken id from static data");
			}

			if(ability.DisappearTimings.Count == 0)
			{
				throw new System.Exception("Can't load Ability.DisappearTimings");
			}

			if(ability.Additional.Count == 0)
			{
				throw new System.Exception("Can't load Ability.Additional");
			}

			if(ability.Target.Count == 0)
			{
				throw new System.Exception("Can't load Ability.Target");
			}

			if(ability.Effect.Count == 0)
			{
				throw new System.Exception("Can't load Ability.Effect");
			}

			if(card.Abilities.Count == 0)
			{
				throw new System.Exception("Can't load card.ability");
			}

			if(card.BattlePoint.Count == 0)
			{
				throw new System.Exception("Can't load card.battlePoint");
			}

			// Every ability name listed on card 1 must resolve through GetAbility, which ties the
			// card table to the ability table.
			foreach(var cardAbility in card.Abilities)
			{
				IAbility result = StaticDataManager.Instance.GetAbility(cardAbility);
				if(result == null)
				{
					throw new System.Exception("Can't load ability '"+cardAbility+"', not found in static data");
				}
				Log.Info("Ability: ", result);
			}
		}

		private void TestJokers()
		{
			// GetJoker takes two ints: (1, 1) must exist and (999, 666) must not.
			IJoker joker = StaticDataManager.Instance.GetJoker(1, 1);
			if(joker == null)
			{
				throw new System.Exception("Cannot load joker 1, 1 from static data");
			}

			if(StaticDataManager.Instance.GetJoker(999, 666) != null)
			{
				throw new System.Exception("Can load joker with a broken id from static data");
			}

			if(joker.GaugeUpLvRate.Count == 0)
			{
				throw new System.Exception("Can't load joker.GaugeUpLvRate");
			}

			if(joker.LvUpExperiencePoint.Count == 0)
			{
				throw new System.Exception("Can't load joker.LvUpExperiencePoint");
			}
		}

		private void TestPacks()
		{
			var packs = StaticDataManager.Instance.GetPacks();
			if(packs.Count == 0)
			{
				throw new System.Exception("Cannot load Packs from static data");
			}

			IPack pack = StaticDataManager.Instance.GetPack(1);
			if(pack == null)
			{
				throw new System.Exception("Cannot load pack 1 from static data");
			}
			// Pack id 666 is expected to be absent from the static data.
			if(StaticDataManager.Instance.GetPack(666) != null)
			{
				throw new System.Exception("Can load pack with a broken id from static data");
			}
		}

		private void TestRanks()
		{
			var ranks = StaticDataManager.Instance.GetRanks();
			if(ranks.Count == 0)
			{
				throw new System.Exception("Cannot load Ranks from static data");
			}
		}

		private void TestCardRp()
		{
			var cardRps = StaticDataManager.Instance.GetCardRP();
			if(cardRps.Count == 0)
			{
				throw new System.Exception("Cannot load CardRP from static data");
			}
		}

		private void TestNGWords()
		{
			// load ngwords
			var ngWordsData = StaticDataManager.Instance.GetNGWordsData();
			// Both GetNGWordsData and GetNGWords must be non-empty before the word checks run, or
			// they would pass or fail for the wrong reason.
			if(ngWordsData.Count == 0)
			{
				throw new System.Exception("Cannot load NGWordsData from static data");
			}
			
			var ngWords = StaticDataManager.Instance.GetNGWords();
			if(ngWords.Count == 0)
			{
				throw new System.Exception("Cannot load NGWords from static data");
			}

			// The first three strings must be caught, including a mixed-case and a kana spelling.
			// The next two must pass unchanged. The last one is the fifth string with a Japanese
			// part added and is expected to be caught.
			Test("Nano Fuck Sex heu ha ha");
			Test("Nano fuCk SEx heu ha ha");
			Test("Nano ふぁっく heu ha ha");

			Test("fack", true);
			Test("Al - Qaeda", true);
			Test("Al - Qaeda アルカイダ");

		}

		/// <summary>
		/// When isValid is true, the string must be clean: Contains returns false and Sanitize with
		/// "*" returns it unchanged. When isValid is false, both must flag it. If Contains returns
		/// true but Sanitize leaves the string unchanged, an invalid input still warns.
		/// </summary>
		private void Test(string str, bool isValid = false)
		{
			// test words
			var contains = StaticData.Data.NGWordHelpers.Contains(str);
			var sanitized = StaticData.Data.NGWordHelpers.Sanitize(str, "*");

			if(isValid && (contains || sanitized != str))
			{
				Log.Warning("Failed NGWords " + isValid+ " [Contains:"+contains + ", Sanitized:"+sanitized + ", Str:" + str + "]");
			}

			if(!isValid && (!contains || sanitized == str))
			{
				Log.Warning("Failed NGWords " + isValid+ " [Contains:"+contains + ", Sanitized:"+sanitized + ", Str:" + str + "]");
			}
		}
	}
}
