/*
 * Routes every static game-data request (cards, card RP costs, abilities, agents, jokers, static
 * decks, packs, ranks, ranking schedule, missions, NG words, shop, DobRank and gold frame items)
 * either to the Mock* classes or to the StaticDataModule singleton. The choice rests on the
 * DataSource stored by SetSource. Each getter switches on that same field, so changing the source
 * redirects every later call, and a source that no case matches throws. With the Mage source, Load
 * hands its callback to StaticDataModule.Load. A few helpers add logic of their own: card
 * filtering, RP cost lookup, lookup of an ability by id or by name, deck indexing, and NG word
 * text that is cached after the first read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Data.Mock;
using Alralin.Modules.StaticData;
using Dortario.MageSDK.Utils;

namespace Alralin.Modules.Managers
{
	/// <summary>
	/// Single shared facade reached through Instance; the private constructor keeps other code from
	/// creating a second one.
	/// </summary>
	public class StaticDataManager : Interfaces.IStaticDataManager
	{
		#region Singleton

		/// <summary>
		/// Stays null until the first read of Instance, which creates the object and keeps it for
		/// all later reads.
		/// </summary>
		static StaticDataManager instance = null;
		public static StaticDataManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new StaticDataManager();	
				}
				return instance;
			}
		}

		StaticDataManager() { }				

		#endregion

		/// <summary>
		/// Backend used by every query below; it keeps the enum's default value until SetSource is
		/// called.
		/// </summary>
		DataSource dataSource;

		public void SetSource(DataSource source)
		{
			dataSource = source;
		}

		/// <summary>
		/// Mock data needs no loading, so the callback runs at once with a null exception. Mage
		/// passes the callback to StaticDataModule.Load, which decides when it runs. An unknown
		/// source throws here and never reaches the callback.
		/// </summary>
		public void Load(Action<Exception> callback)
		{
			switch (dataSource)
			{
				case DataSource.Mock:
					callback(null);
					break;
				case DataSource.Mage:
					Singleton<StaticDataModule>.Instance.Load(callback);
					break;
				default:
					throw new Exception(this + " DataSource unknown");
			}
		}

		/// <summary>
		/// Created on first use by whichever of the four mission getters runs first under the Mock
		/// source, then shared by all of them, so normal and daily mock missions come from one
		/// MockMissions object.
		/// </summary>
		MockMissions mockMissions;

		/// <summary>
		/// Text of the NG words, built on the first GetNGWords call and returned on every later
		/// call; SetSource does not clear it, so it keeps the words from whichever source was
		/// active at that first call.
		/// </summary>
		ReadOnlyCollection<string> cachedWords;

		#region Cards

		/// <summary>
		/// A null filter is replaced with one that accepts every card; without allCards only the
		/// cards CardHelpers.IsValid accepts are returned.
		/// </summary>
		public ReadOnlyCollection<int> GetCardIds(Func<ICard,bool> filter = null, bool allCards = false) 
		{
			if (filter == null)
			{
				filter = card => true;
			}
			if (!allCards)
			{
				// The current filter is copied to a local first because the new lambda captures
				// that local; capturing filter itself would make the lambda call its own
				// replacement and recurse. Example: filter null and allCards false gives card =>
				// true && IsValid(card), so only valid cards pass.
				Func<ICard,bool> chosen = filter;
				filter = card => chosen(card) && StaticData.Data.CardHelpers.IsValid(card);
			}

			switch (dataSource)
			{
				case DataSource.Mock:
					return MockCards.GetIds(filter);
				case DataSource.Mage:
					return Singleton<StaticDataModule>.Instance.GetCardIds(filter);
				default:
					throw new Exception(this + " DataSource unknown");
			}
		}

		public ICard GetCard(int cardId)
		{
			switch (dataSource)
			{
				case DataSource.Mock:
					return MockCards.GetById(cardId);
				case DataSource.Mage:
					return Singleton<StaticDataModule>.Instance.GetCardById(cardId);
				default:
					throw new Exception(this + " DataSource unknown");
			}
		}

		public int GetCardCost(Alralin.Modules.StaticData.Types.CardDischargeVersion version, CardRpType type, CardRpRarity rarity, CardRpAction action)
		{
			// Takes the first RP row whose action, rarity, type and version all match; any further
			// matching rows are ignored.
			var card = GetCardRP().FirstOrDefault(x => x.Action == action && x.Rarity == rarity && x.Type == type && x.Version == version);

			// No matching row yields a cost of 0 instead of an exception.
			if (card == null)
			{
				return 0;
			}

			return card.RP;
		}

		public ReadOnlyCollection<ICardRp> GetCardRP()
		{
			switch (dataSource)
			{
				case DataSource.Mock:
					return MockCardRp.GetCardRP();
				case DataSource.Mage:
					return Singleton<StaticDataModule>.Instance.GetCardRp();
				default:
					throw new Exception(this + " DataSource unknown");
			}
		}
		#endregion
			
		#region Abilities

		public ReadOnlyCollection<int> GetAbilityIds()
		{
			switch (dataSource)
			{
				case DataSource.Mock:
					return MockCardAbilities.GetIds();
				case DataSource.Mage:
					return Singleton<StaticDataModule>.Instance.GetAbilityIds();
				default:
					throw new Exception(this + " DataSource unknown");
			}
		}

		public IAbility GetAbility(int id)
		{
			switch (dataSource)
			{
				case DataSource.Mock:
					return MockCardAbilities.GetById(id);
				case DataSource.Mage:
					return Singleton<StaticDataModule>.Instance.GetAbilityById(id);
				default:
					throw new Exception(this + " DataSource unknown");
			}
		}

		/// <summary>
		/// Tries the text as a numeric id first, so "12" looks up ability 12 by id. The catch takes
		/// any exception, whether int.Parse rejects text like "Fireball" or the id lookup itself
		/// throws, and then searches with the text as a name.
		/// </summary>
		public IAbility GetAbility(string abilityName)
		{
			try
			{
				var abilityId = int.Parse(abilityName);
				return GetAbility(abilityId);
			}
			catch
			{
				switch (dataSource)
				{
					case DataSource.Mock:
						return MockCardAbilities.GetByName(abilityName);
					case DataSource.Mage:
						return Singleton<StaticDataModule>.Instance.GetAbilityByName(abilityName);
					default:
						throw new Exception(this + " DataSource unknown");
				}
			}
		}
		#endregion

		#region Agent

		public ReadOnlyCollection<int> GetAgentIds()
		{
			switch (dataSource)
			{
				case DataSource.Mock:
					return MockAgents.GetIds();
				case DataSource.Mage:
					// Agents come only from the Mock source; Mage throws NotImplementedException.
					throw new NotImplementedException();
				default:
					throw new Exception(this + " DataSource unknown");
			}
		}

		public IAgent GetAgent(int agentId)
		{
			switch (dataSource)
			{
				case DataSource.Mock:
					return MockAgents.GetById(agentId);
				case DataSource.Mage:
					throw new NotImplementedException();
				default:
					throw new Exception(this + " DataSource unknown");
			}
		}
		#endregion

		#region Joker

		public ReadOnlyCollection<IJoker> GetJokers()
		{
			switch (dataSource)
			{
			case DataSource.Mock:
				return MockAgentAbilities.GetAll();
			case DataSource.Mage:
				return Singleton<StaticDataModule>.Instance.GetJokers();
			default:
				throw new Exception(this + " DataSource unknown");
			}
		}

		/// <summary>
		/// customId defaults to 0 and is passed unchanged to whichever source is active.
		/// </summary>
		public IJoker GetJoker(int jokerId, int customId = 0)
		{
			switch (dataSource)
			{
			case DataSource.Mock:
				return MockAgentAbilities.GetById(jokerId, customId);
			case DataSource.Mage:
				return Singleton<StaticDataModule>.Instance.GetJoker(jokerId, customId);
			default:
				throw new Exception(this + " DataSource unknown");
			}
		}
		#endregion

		#region Static deck

		public IDecks LoadDecks(StaticDeckType type)
		{
			switch (dataSource)
			{
				case DataSource.Mock:
					return MockStaticDecks.GetDecks(type);
				case DataSource.Mage:
					// Static decks come only from the Mock source; Mage throws
					// NotImplementedException.
					throw new NotImplementedException();
				default:
					throw new Exception(this + " DataSource unknown");
			}
		}

		/// <summary>
		/// A null result from LoadDecks is returned as null. Otherwise deckNumber is used directly
		/// as an index into Decks, with no range check in this method.
		/// </summary>
		public IDeck LoadDeck(StaticDeckType type, int deckNumber)
		{
			var decks = LoadDecks(type);

			if (decks == null)
			{
				return null;
			}

			return decks.Decks[deckNumber];
		}

		#endregion

		#region Packs

		public ReadOnlyCollection<IPack> GetPacks()
		{
			switch (dataSource)
			{
			case DataSource.Mock:
				return MockStaticPacks.GetPacks();
			case DataSource.Mage:
				return Singleton<StaticDataModule>.Instance.GetPacks();
			default:
				throw new Exception(this + " DataSource unknown");
			}
		}

		public IPack GetPack(int packId)
		{
			switch (dataSource)
			{
			case DataSource.Mock:
				return MockStaticPacks.GetPack(packId);
			case DataSource.Mage:
				return Singleton<StaticDataModule>.Instance.GetPack(packId);
			default:
				throw new Exception(this + " DataSource unknown");
			}
		}

		#endregion

		#region Ranks

		public ReadOnlyCollection<IRank> GetRanks()
		{
			switch (dataSource)
			{
				case DataSource.Mock:
					return MockRanks.GetRanks();
				case DataSource.Mage:
					return Singleton<StaticDataModule>.Instance.GetRanks();
				default:
					throw new Exception(this + " DataSource unknown");
			}
		}
		#endregion

		#region Ranking Schedule

		public ReadOnlyCollection<IRankingSchedule> GetRankingApSchedule()
		{
			switch (dataSource)
			{
			case DataSource.Mock:
				return MockRankingSchedule.GetApRankingSchedule();
			case DataSource.Mage:
				return Singleton<StaticDataModule>.Instance.ApRankingSchedule;
			default:
				throw new Exception(this + " DataSource unknown");
			}
		}
		#endregion

		#region Missions

		public ReadOnlyCollection<IMissionNormal> GetMissionsNormal()
		{
			switch (dataSource)
			{
				case DataSource.Mock:
					if (mockMissions == null)
					{
						mockMissions = new MockMissions();
					}
					return mockMissions.NormalMissions;
				case DataSource.Mage:
					return Singleton<StaticDataModule>.Instance.NormalMissions;
				default:
					throw new Exception(this + " DataSource unknown");
			}
		}

		public ReadOnlyCollection<IMissionDaily> GetMissionsDaily()
		{
			switch (dataSource)
			{
				case DataSource.Mock:
					if (mockMissions == null)
					{
						mockMissions = new MockMissions();
					}
					return mockMissions.DailyMissions;
				case DataSource.Mage:
					return Singleton<StaticDataModule>.Instance.DailyMissions;
				default:
					throw new Exception(this + " DataSource unknown");
			}
		}

		public IMissionNormal GetMissionNormal(int id)
		{
			switch (dataSource)
			{
				case DataSource.Mock:
					if (mockMissions == null)
					{
						mockMissions = new MockMissions();
					}
					return mockMissions.GetNormalMissionById(id);
				case DataSource.Mage:
					return Singleton<StaticDataModule>.Instance.GetNormalMissionById(id);
				default:
					throw new Exception(this + " DataSource unknown");
			}
		}

		public IMissionDaily GetMissionDaily(int id)
		{
			switch (dataSource)
			{
				case DataSource.Mock:
					if (mockMissions == null)
					{
						mockMissions = new MockMissions();
					}
					return mockMissions.GetDailyMissionById(id);
				case DataSource.Mage:
					return Singleton<StaticDataModule>.Instance.GetDailyMissionById(id);
				default:
					throw new Exception(this + " DataSource unknown");
			}
		}
		#endregion

		#region NG Words

		public ReadOnlyCollection<string> GetNGWords()
		{
			if (cachedWords == null)
			{
				var list = GetNGWordsData();
				// ToList().AsReadOnly() materialises the projection, so the cached collection does
				// not re-run the query on each read.
				cachedWords = list.Select(x => x.Text).ToList().AsReadOnly();
			}

			return cachedWords;
		}

		public ReadOnlyCollection<INGWord> GetNGWordsData()
		{
			switch (dataSource)
			{
				case DataSource.Mock:
					return MockNGWords.GetWords();
				case DataSource.Mage:
					return Singleton<StaticDataModule>.Instance.GetNGWords();
				default:
					throw new Exception(this + " DataSource unknown");
			}
		}
		#endregion

		#region Shop

		public ReadOnlyCollection<IShopProducts> GetProducts()
		{
			switch (dataSource)
			{
			case DataSource.Mock:
				// The shop getters and GetDobRank have data only for the Mage source; Mock throws
				// NotImplementedException.
				throw new NotImplementedException();
			case DataSource.Mage:
				return Singleton<StaticDataModule>.Instance.GetProducts();
			default:
				throw new Exception(this + " DataSource unknown");
			}
		}

		public ReadOnlyCollection<IShopLimit> GetShopLimits()
		{
			switch (dataSource)
			{
			case DataSource.Mock:
				throw new NotImplementedException();
			case DataSource.Mage:
				return Singleton<StaticDataModule>.Instance.GetShopLimits();
			default:
				throw new Exception(this + " DataSource unknown");
			}
		}

		public ReadOnlyCollection<IShopProduct> GetShopProducts()
		{
			switch (dataSource)
			{
			case DataSource.Mock:
				throw new NotImplementedException();
			case DataSource.Mage:
				return Singleton<StaticDataModule>.Instance.GetShopProducts();
			default:
				throw new Exception(this + " DataSource unknown");
			}
		}
		#endregion

		#region DobRank

		public ReadOnlyCollection<IDobRank> GetDobRank()
		{
			switch (dataSource)
			{
			case DataSource.Mock:
				throw new NotImplementedException();
			case DataSource.Mage:
				return Singleton<StaticDataModule>.Instance.GetDobRank();
			default:
				throw new Exception(this + " DataSource unknown");
			}
		}
		#endregion

		#region GoldFrameItems

		/// <summary>
		/// Unlike the other getters, this returns a Dictionary keyed by string. Mock has no data
		/// here and throws.
		/// </summary>
		public Dictionary<string, IGoldFrameItem> GetGoldFrameItems()
		{
			switch (dataSource)
			{
			case DataSource.Mock:
				throw new NotImplementedException();
			case DataSource.Mage:
				return Singleton<StaticDataModule>.Instance.GoldFrameItems;
			default:
				throw new Exception(this + " DataSource unknown");
			}
		}
		#endregion

		/// <summary>
		/// Provides the prefix of every unknown-source message, giving "[StaticDataManager]
		/// DataSource unknown".
		/// </summary>
		public override string ToString()
		{
			return "[StaticDataManager]";
		}
	}
}
