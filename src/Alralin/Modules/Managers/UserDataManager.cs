/*
 * Routes the current player's data (profile, stats, decks, jokers, inventory, packs, items,
 * missions and tutorial) either to MockUserDataManager or to the matching Mage module singleton,
 * chosen by the DataSource set through SetSource. Each property reads the field again on every
 * access, so switching the source changes later results. Stats, Items and GetStats have no Mock
 * case and fail for Mock the same way they fail for an unknown source. The two callback methods
 * report an unknown source through the callback instead of throwing.
 */
using System;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Data.Mock;
using Alralin.Modules.Deck;
using Alralin.Modules.Inventory;
using Alralin.Modules.Item;
using Alralin.Modules.Joker;
using Alralin.Modules.Missions;
using Alralin.Modules.Pack;
using Alralin.Modules.Tutorial;
using Alralin.Modules.User;
using Dortario.MageSDK.Utils;

namespace Alralin.Modules.Managers
{
	public class UserDataManager : Interfaces.IUserDataManager
	{
		#region Singleton

		static UserDataManager instance = null;
		public static UserDataManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new UserDataManager();	
				}
				return instance;
			}
		}

		UserDataManager() { }				

		#endregion

		/// <summary>
		/// Backend read on every property access and method call below.
		/// </summary>
		DataSource dataSource;

		public void SetSource(DataSource source)
		{
			dataSource = source;
		}

		public IUser User
		{
			get
			{
				switch (dataSource)
				{
					case DataSource.Mock:
						return MockUserDataManager.GetMockUser();
					case DataSource.Mage:
						return Singleton<UserModule>.Instance.UserData;
					default:
						throw new Exception(this + " DataSource unknown");
				}
			}
		}

		public IUserStats UserStats
		{
			get
			{
				switch (dataSource)
				{
					case DataSource.Mock:
						return MockUserDataManager.GetMockUserStats();
					case DataSource.Mage:
						return Singleton<UserModule>.Instance.UserStats;
					default:
						throw new Exception(this + " DataSource unknown");
				}
			}
		}

		/// <summary>
		/// Only Mage is handled; under Mock this throws the same "DataSource unknown" exception as
		/// an unknown source.
		/// </summary>
		public IStats Stats
		{
			get
			{
				switch (dataSource)
				{
				case DataSource.Mage:
					return Singleton<UserModule>.Instance.Stats;
				default:
					throw new Exception(this + " DataSource unknown");
				}
			}
		}

		public IDecks LoadDecks(UserDeckType type)
		{
			switch (dataSource)
			{
				case DataSource.Mock:
					return MockUserDataManager.GetMockDecks(type);
				case DataSource.Mage:
					// The Mage branch ignores type and returns DeckModule's Decks for every deck
					// type.
					return Singleton<DeckModule>.Instance.Decks;
				default:
					throw new Exception(this + " DataSource unknown");
			}
		}

		public IUserJokers JokerAbilities
		{
			get
			{
				switch (dataSource)
				{
					case DataSource.Mock:
						return MockUserDataManager.GetMockJokers();
					case DataSource.Mage:
						return Singleton<JokerModule>.Instance.UserJokers;
					default:
						throw new Exception(this + " DataSource unknown");
				}
			}
		}

		/// <summary>
		/// A null result from LoadDecks is returned as null; otherwise deckNumber indexes Decks
		/// directly, with no range check here.
		/// </summary>
		public IDeck LoadDeck(UserDeckType type, int deckNumber)
		{
			var decks = LoadDecks(type);

			if (decks == null)
			{
				return null;
			}
			return decks.Decks[deckNumber];
		}

		public IUserInventory Inventory
		{
			get
			{
				switch (dataSource)
				{
					case DataSource.Mock:
						return MockUserDataManager.GetMockUserInventory();
					case DataSource.Mage:
						return Singleton<InventoryModule>.Instance.UserInventory;
					default:
						throw new Exception(this + " DataSource unknown");
				}
			}
		}

		public IUserPacks UserPacks
		{
			get
			{
				switch (dataSource)
				{
					case DataSource.Mock:	
						return MockUserDataManager.GetMockPacks();
					case DataSource.Mage:
						return Singleton<PackModule>.Instance.UserPack;
					default:
						throw new Exception(this + " DataSource unknown");
				}
			}
		}

		public IUserItems Items
		{
			get
			{
				switch (dataSource)
				{
				case DataSource.Mage:
					return Singleton<ItemModule>.Instance.UserItems;
				default:
					throw new Exception(this + " DataSource unknown");
				}
			}
		}

		public IUserMissions Missions
		{
			get
			{
				switch (dataSource)
				{
					case DataSource.Mock:
						return MockUserDataManager.GetMockMissions();
					case DataSource.Mage:
						return Singleton<MissionsModule>.Instance.Missions;
					default:
						throw new Exception(this + " DataSource unknown");
				}
			}
		}

		public ITutorial Tutorial
		{
			get
			{
				switch (dataSource)
				{
					case DataSource.Mock:
						return MockUserDataManager.GetMockTutorial();
					case DataSource.Mage:
						return Singleton<TutorialModule>.Instance.Tutorial;
					default:
						throw new Exception(this + " DataSource unknown");
				}
			}
		}

		/// <summary>
		/// Mock always reports the version as valid. An unknown source calls back with false and an
		/// exception instead of throwing.
		/// </summary>
		public void IsValidClientVersion(string version, Action<bool, Exception> callback)
		{
			switch (dataSource)
			{
			case DataSource.Mock:
				callback(true, null);
				break;
			case DataSource.Mage:
				Singleton<UserModule>.Instance.IsValidClientVersion(version, callback);
				break;
			default:
				callback(false, new Exception(this + " DataSource unknown"));
				break;
			}
		}

		/// <summary>
		/// Requests stats for the player given by GameSettings.UserId. Any source but Mage, Mock
		/// included, gets a null result and an exception through the callback.
		/// </summary>
		public void GetStats(Action<IUserRankingStats, Exception> callback)
		{
			switch (dataSource)
			{
			case DataSource.Mage:
				Singleton<UserModule>.Instance.GetStats(GameSettings.UserId, callback);
				break;
			default:
				callback(null, new Exception(this + " DataSource unknown"));
				break;
			}
		}

		public override string ToString()
		{
			return "[UserDataManager]";
		}
	}
}
