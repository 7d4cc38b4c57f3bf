using System.Collections.Generic;
using Alralin.Modules.StaticData.Types;
using UniRx;
using Alralin.Modules.Managers;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Inventory.Data;
using DeckFilter;
using System;
using System.Linq;

namespace DeckEdit
{
	/// <summary>
	/// This is the entire support process of the deck.
	/// </summary>
	public class UserPossessionCardDataManager : IGameDataManager
	{
		// Singleton
		private UserPossessionCardDataManager()
		{
		}

		private static UserPossessionCardDataManager m_Instance = null;
		public static UserPossessionCardDataManager Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new UserPossessionCardDataManager();
				}

				return m_Instance;
			}
		}

		/// <summary>
		/// Manage the entire information of the user.
		/// </summary>
		private Alralin.Modules.Data.interfaces.IUserInventory Inventory { get; set; }
		/// <summary>
		/// Possession information of every card, including cards the user does not own.
		/// </summary>
		private List<PosessionCardInfo> PossessionCardInfos { get; set; }

	
		/// <summary>
		/// RP of each card, keyed by card ID.
		/// </summary>
		public Dictionary<int, CardRP> CardRPList { get; private set; }

		/// <summary>
		/// Initialization of the custom manager.
		/// </summary>
		public override void Initialize(General.GAME_TYPE gameType = General.GAME_TYPE.NORMAL)
		{
			// Stays false until the resources, the inventory and the RP lookup have all completed;
			// if RP loading fails it stays false and no error is reported.
			m_IsInitialized = false;

			Observable.StartAsCoroutine(
				Observable.FromCoroutine(() => General.GeneralSystemDataManager.Instance.LoadResource()),
				_ =>
				{
					// Load the inventory from the user's manager.For "card and its data"only.
					Inventory = Alralin.Modules.Managers.UserDataManager.Instance.Inventory;

					// Collect all cards respectively including not possessed.
					// List the up "card ID"
					PossessionCardInfos = new List<PosessionCardInfo>();
					var StaticCardIDs =
						StaticDataManager.Instance.GetCardIds(General.GameDataManager.GetStaticCardDefaultFilter(), true);

					// List the up a list of user cards (including possesison) of the all cards
					Dictionary<int, IUserCard> allUserCards = Inventory.LoadAllCards();

					// Construct the Possessioncard infos structure by looping.
					foreach (int cardId in StaticCardIDs)
					{
						// Normal card
						var normalCardInfo = CreatePossessionCardInfo(cardId, allUserCards);
						// Add the card IDS
						PossessionCardInfos.Add(normalCardInfo);

						// Foil Card
						PosessionCardInfo foilCardInfo = CreatePossessionCardInfo(cardId + 10000, allUserCards);
						// Add the foil card, whose ID is the card ID + 10000.
						PossessionCardInfos.Add(foilCardInfo);
					}

					// Default sort
					DeckFilterProcess.Instance.ProcessSimpleSort(PossessionCardInfos, SIMPLE_SORT_COMMAND_ALL.GET_STATE, true);

					// Get the card RP
					InitializeCardGetRP(PossessionCardInfos,
						(Exception Exception) =>
						{
							if (Exception != null)
							{
								return;
							}

							m_IsInitialized = true;
						}
					);

					return;
				},
				default(CancellationToken));
		}

		/// <summary>
		/// Update the information on the normal card with "card already possessed" in the dummy card.
		/// </summary>
		public IUserCard GetRegularUserCardFromDummy(int cardIdArt)
		{
			IUserCard result = null;
			
			// To find out if the card is a dummy.
			var dummyInfo = PossessionCardInfos.Where(info => (info.UserCard.CardIdArt == cardIdArt)).FirstOrDefault();
			if (dummyInfo != null && dummyInfo.IsDummyUserCard())
			{
				UnityEngine.Debug.Log("Update Dummy : " + dummyInfo.ToString());
				// The dummy is swapped for the inventory's real card once the card has been
				// acquired; this returns null when the card is still absent.
				result =
					Inventory.LoadAllCards()
						.Where(dic => { return dic.Value.CardIdArt == cardIdArt; })
						.FirstOrDefault().Value;

				if (result == null)
				{
					UnityEngine.Debug.LogWarning("Regular UserCard is not found : " + cardIdArt); 
				}
				else
				{
					UnityEngine.Debug.Log("Update Regular : " + result.ToString());
				}
			}
			else
			{
				UnityEngine.Debug.LogWarning("UserCard is not Dummy or not found : " + cardIdArt);
			}

			return result;
		}

		public override void Load()
		{
		}

		public override void Save()
		{
		}

		/// <summary>
		/// Gets all possession card information.
		/// </summary>
		public List<PosessionCardInfo> GetInfos()
		{
			return PossessionCardInfos;
		}

		/// <summary>
		/// Gets the possession information matching the "card ID" of the argument。
		/// </summary>
		public PosessionCardInfo GetInfo(CardID cardId)
		{
			for (int i = 0; i < PossessionCardInfos.Count; i++)
			{
				if (PossessionCardInfos[i].CardID.ValForArt == cardId.ValForArt)
				{
					return PossessionCardInfos[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Acquire possession information that is match to the card ID of the argument.
		/// </summary>
		public PosessionCardInfo GetInfo(int cardIdArt)
		{
			for (int i = 0; i < PossessionCardInfos.Count; i++)
			{
				if (PossessionCardInfos[i].UserCard.CardIdArt == cardIdArt)
				{
					return PossessionCardInfos[i];
				}
			}
			return null;
		}

		public IUserCard LoadCard(int cardIdArt)
		{
			PosessionCardInfo info = GetInfo(cardIdArt);
			if (info != null)
			{
				IUserCard userCard = info.UserCard;
				return userCard;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Gets the possession information those those are matched to the card ID of the argument.
		/// </summary>
		public List<PosessionCardInfo> GetInfos(int cardId)
		{
			List<PosessionCardInfo> infos = new List<PosessionCardInfo>();

			for (int i = 0; i < PossessionCardInfos.Count; i++)
			{
				if (PossessionCardInfos[i].UserCard.CardId == cardId)
				{
					infos.Add(PossessionCardInfos[i]);
				}
			}
			return infos;
		}

		/// <summary>
		/// Processes on the favorites with already Possessed card.
		/// </summary>
		public void SaveFavorite(int cardIdArt, bool isFavorite, Action<Exception> callback)
		{
			Inventory.SetFavourites(
				new List<int> { cardIdArt },
				isFavorite,
				(Exception Exception) =>
				{
					UnityEngine.Debug.Log("SaveFavorite : " + cardIdArt);
					if (Exception != null)
					{
						DeckEditHelper.CommonProcessNetworkError(callback, Exception, "[Error] Inventory.SetFavourites : ");
						return;
					}

					callback(Exception);
				}
			);
		}

		/// <summary>
		/// Consumption of the Gold
		/// </summary>
		public void UseGold(int cardIdArt, Action<Exception> callback)
		{
			IUserItems items = Alralin.Modules.Managers.UserDataManager.Instance.Items;
			items.UseGold(
				cardIdArt,
				(Exception Exception) =>
				{
					UnityEngine.Debug.Log("UseGold : " + cardIdArt);
					if (Exception != null)
					{
						DeckEditHelper.CommonProcessNetworkError(callback, Exception, "[Error] IUserItems.UseGold : ");
						return;
					}

					callback(Exception);
				}
			);
		}

		/// <summary>
		/// On / Off of the gold of a card in the inventory
		/// </summary>
		public void SetGoldEnabled(int cardIdArt, bool isEnabled, Action<Exception> callback)
		{
			Inventory.SetGoldEnabled(
				new List<int> { cardIdArt },
				isEnabled,
				(Exception Exception) =>
				{
					UnityEngine.Debug.Log("SetGoldEnabled : " + cardIdArt);
					if (Exception != null)
					{
						DeckEditHelper.CommonProcessNetworkError(callback, Exception, "[Error] Inventory.SetGoldEnabled : ");
						return;
					}

					callback(Exception);
				}
			);
		}

		public void ClearStatus(Action<Exception> callback)
		{
			// Only cards whose status is not Normal are sent, so the server call receives the
			// affected cards and no others.
			List<int> statusedDummyCardIdArts = Inventory.LoadAllCards()
				.Where((dic) => { return (dic.Value.Status != CardStatus.Normal); })
				.Select((dic) => { return dic.Value.CardIdArt; })
				.ToList();
			Inventory.ClearStatus(
				statusedDummyCardIdArts,
				(Exception Exception) =>
				{
					UnityEngine.Debug.Log("ClearStatus");
					if (Exception != null)
					{
						DeckEditHelper.CommonProcessNetworkError(callback, Exception, string.Empty);
						return;
					}

					callback(Exception);
				}
			);
		}

		public bool IsFoil(int cardIdArt)
		{
			PosessionCardInfo info = GetInfo(cardIdArt);
			// These checks expect an art ID that exists in the possession list; an unknown ID
			// leaves info null.
			return info.UserCard.IsFoil;
		}

		public bool IsFavorite(int cardIdArt)
		{
			PosessionCardInfo info = GetInfo(cardIdArt);
			return info.UserCard.IsFavourite;
		}

		public bool IsHave(int cardIdArt)
		{
			PosessionCardInfo info = GetInfo(cardIdArt);
			return info.UserCard.Count > 0;
		}

		public bool IsGold(int cardIdArt)
		{
			PosessionCardInfo info = GetInfo(cardIdArt);
			return info.UserCard.IsGold;
		}

		public bool IsGoldEnabled(int cardIdArt)
		{
			PosessionCardInfo info = GetInfo(cardIdArt);
			return info.UserCard.IsGoldEnabled;
		}

		public bool IsInDeck(int cardIdArt)
		{
			UserDeckDataManager deckMgr = UserDeckDataManager.Instance;
			if (deckMgr == null)
			{
				return false;
			}
			int countInCurrentDeck = deckMgr.GetCountInCurrentDeck(LoadCard(cardIdArt), true);
			return countInCurrentDeck > 0;
		}

		public bool IsNotEnoughCurrentInDeck(int cardIdArt)
		{
			UserDeckDataManager deckMgr = UserDeckDataManager.Instance;
			if (deckMgr == null)
			{
				return false;
			}

			var userCard = LoadCard(cardIdArt);
			return deckMgr.IsNotEnoughCurrentInDeck(userCard);
		}

		public CardRP GetCardRP(int cardIdArt)
		{
			KeyValuePair<int, CardRP> pair =
				CardRPList.Where((KeyValuePair<int, CardRP> cardRPPair) => { return (cardRPPair.Key == cardIdArt); })
					.FirstOrDefault();
			// KeyValuePair is a struct, so a missed lookup returns the default pair, whose Value
			// is null for this reference type.
			return pair.Equals(null) ? null : pair.Value;
		}

		/// <summary>
		/// Hold on to the Possession card information.
		/// For cards that user does not possess (If card more than one person has not been owned),
		/// Please apply a dummy.
		/// </summary>
		private PosessionCardInfo CreatePossessionCardInfo(int cardIdArt, Dictionary<int, IUserCard> dicUserCards)
		{
			PosessionCardInfo info = null;
			// Cards the user lacks get a dummy entry, so lookups by art ID find an entry for every
			// static card.
			if (dicUserCards.Where(dic => { return dic.Value.CardIdArt == cardIdArt; }).Any())
			{
				// The dictionary is assumed to be keyed by art ID; the match above checks the
				// value's art ID, while this indexes by key.
				info = new PosessionCardInfo(dicUserCards[cardIdArt]);
			}
			else
			{
				info = new PosessionCardInfo(new UserCardDummy(cardIdArt));
			}

			info.DefaultUserSetting();
			return info;
		}

		/// <summary>
		/// Construct the dictionary of RP for each card
		/// </summary>
		private void InitializeCardGetRP(List<PosessionCardInfo> infos, Action<Exception> callback)
		{
			CardRPList = new Dictionary<int, CardRP>();
			List<int> target = new List<int>();
			infos.ForEach(info => 
			{
				// PR cards are left out of the RP request, so they get no entry in CardRPList.
				if (info.UserCard.CardData.DischargeVer != CardDischargeVersion.PR)
				{
					target.Add(info.UserCard.CardIdArt);
				}
			});
			Alralin.Modules.Managers.UserDataManager.Instance.Inventory.GetRP(target, (rpError, rpCost) =>
				{
					if (rpError != null)
					{
						DeckEditHelper.CommonProcessNetworkError(callback, rpError, string.Empty);
						return;
					}

					// The server result replaces the empty dictionary created above; until the
					// call returns, lookups see no entries.
					CardRPList = rpCost;
					callback(null);
				}
			);
		}
	}
}
