using General;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Alralin.Modules.Data.interfaces;

namespace DeckEdit
{
	/// <summary>
	/// UserDeck data manager
	/// </summary>
	[Serializable]
	public class UserDeckDataManager : IGameDataManager
	{
		// Singleton
		private UserDeckDataManager()
		{
		}

		private static UserDeckDataManager m_Instance = null;
		public static UserDeckDataManager Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new UserDeckDataManager();
				}

				return m_Instance;
			}
		}
		/// <summary>
		/// Manage the current  user deck of the all the user decks.
		/// </summary>
		public UserDeckData CurrentDeckData { get; private set; }

		/// <summary>
		/// Getter for the user's deck collection
		/// </summary>
		private Alralin.Modules.Data.interfaces.IDecks Decks { get; set; }
		/// <summary>
		/// Getter for the User manager 
		/// </summary>
		private Alralin.Modules.Managers.UserDataManager m_UserMgr;

		private Alralin.Modules.Managers.UserDataManager UserMgr
		{
			get
			{
				if (m_UserMgr == null)
				{
					m_UserMgr = Alralin.Modules.Managers.UserDataManager.Instance;
				}
				return m_UserMgr;
			}
		}

		/// <summary>
		/// IGameDataManagerのインターフェース実装
		/// Initerface implementatio of the IGameDataManager 
		/// </summary>
		public override void Initialize(GAME_TYPE gameType = GAME_TYPE.NORMAL)
		{
			// Initialize the decks to which the user is associated with
			Alralin.Modules.Data.Enums.UserDeckType deckType =
				(gameType != GAME_TYPE.NORMAL)
				? Alralin.Modules.Data.Enums.UserDeckType.Event
				: Alralin.Modules.Data.Enums.UserDeckType.Normal;
			// Non-normal game types all use the scout deck set, so a later Load or Save works on
			// whichever set was chosen last.
			Decks = UserMgr.LoadDecks(deckType);
			m_IsInitialized = true;
		}

		/// <summary>
		/// IGameDataManagerのインターフェース実装
		/// Initerface implementatio of the IGameDataManager 
		/// </summary>
		public override void Load()
		{
		    Load(0, GAME_TYPE.NORMAL);
		}

		/// <summary>
		/// From the initial User deck data set to Currentdeck data.
		/// </summary>
		public void Load(
			int deckID = 0,
			GAME_TYPE gameType = GAME_TYPE.NORMAL)
		{
			// A fresh object is assigned before copying so that references handed out earlier to
			// the previous deck are not modified.
			CurrentDeckData = new UserDeckData();
			_Load(deckID, CurrentDeckData, gameType);
		}

		private void _Load(int deckId, UserDeckData deckData, GAME_TYPE gameType)
		{
			UserDeckData tmpDeck = new UserDeckData(deckId, gameType);
			deckData.CopyDeckData(tmpDeck);
		}

		public void LoadDeck(Alralin.Modules.Data.interfaces.IDeck deck)
		{
			CurrentDeckData = new UserDeckData(deck);
		}

		public void LoadDeck(UserDeckData deckData)
		{
			CurrentDeckData = deckData;
		}

		public UserDeckData LoadNotOverwrite(
			int deckID = 0,
			DeckEditDefine.DECK_TYPE gameType = DeckEditDefine.DECK_TYPE.NORMAL)
		{
			// Builds a separate deck object so that CurrentDeckData is left unchanged.
			UserDeckData tmpData = new UserDeckData(deckID, (GAME_TYPE)gameType);
			_Load(deckID, tmpData, (GAME_TYPE)gameType);
			return tmpData;
		}

		/// <summary>
		/// IGameDataManagerのインターフェース実装
		/// Initerface implementatio of the IGameDataManager 
		/// Not Use
		/// </summary>
		public override void Save()
		{
		}

		/// <summary>
		/// デッキを保存する
		/// Save User Deck data
		/// </summary>
		public void Save(Action<Exception> callback)
		{
			// nothing Current Deck Data process
			if (CurrentDeckData == null)
			{
				// The callback is never invoked on this path, so a caller waiting on it gets no
				// answer.
				UnityEngine.Debug.LogError("[Save] Deck is not found");
				return;
			}

			// Both branches finish by setting the agent, because only Create takes the agent
			// directly and SetCards does not.
			if (CurrentDeckData.deckID == DeckEditDefine.INVALID_DECK_ID)
			{
				// New decks are saved in three chained server calls (create, name, agent); each
				// step starts only after the previous one succeeded, and the first error ends the
				// chain and is passed to the caller.
				SaveNewDeck(
					(Exception e) =>
					{
						if (e != null)
						{
							callback(e);
							return;
						}
						// A newly created deck is assumed to be appended last, so its ID is read
						// from the final entry of the refreshed collection; this depends on Create
						// having added it before the callback runs.
						ReadOnlyCollection<IDeck> decks = Decks.Decks;
						int deckId = decks[decks.Count - 1].DeckId;

						// Passing null as the name makes _SaveDeckName fall back to the current
						// deck's name or a generated default.
						_SaveDeckName(
							deckId,
							null,
							(Exception e2) =>
							{
								if (e2 != null)
								{
									callback(e2);
									return;
								}
								SaveJoker(
									deckId,
									(Exception e3) =>
									{
										if (e3 != null)
										{
											callback(e3);
											return;
										}
										else
										{
											callback(null);
											return;
										}
									}
								);
								return;
							}
						);
					}
				);
			}
			else
			{
				// save already exist dec
				SaveDeckCards(
					CurrentDeckData.deckID,
					GetCardIdList(),
					(Exception Exception) =>
					{
						if (Exception != null)
						{
							callback(Exception);
							return;
						}
						SaveJoker(
							CurrentDeckData.deckID,
							(Exception e2) =>
							{
								if (e2 != null)
								{
									callback(e2);
									return;
								}
								else
								{
									callback(null);
									return;
								}
							}
						);
					}
				);
			}
		}

		/// <summary>
		/// Create a new deck with the current deck data
		/// </summary>
		private void SaveNewDeck(Action<Exception> callback)
		{
			UnityEngine.Debug.Log("Save New Deck");

			Decks.Create(
				DeckEditDefine.DECK_NAME_DEFAULT,
				GetCardIdList(),
				CurrentDeckData.agentID,
				CurrentDeckData.customID,
				(Exception Exception) =>
				{
					if (Exception != null)
					{
						DeckEditHelper.CommonProcessNetworkError(callback, Exception, "[Error] Decks.Create : ");
						return;
					}

					callback(Exception);
				}
			);
		}

		/// <summary>
		/// Save the card itself of a deck
		/// </summary>
		private void SaveDeckCards(int deckId, List<int> cardIds, Action<Exception> callback)
		{
			UnityEngine.Debug.Log("Save SetCards:" + deckId);

			Decks.SetCards(
				deckId,
				cardIds,
				(Exception Exception) =>
				{
					if (Exception != null)
					{
						DeckEditHelper.CommonProcessNetworkError(callback, Exception, "[Error] Decks.SetCards : ");
						return;
					}

					callback(Exception);
				}
			);
		}

		public void SaveDeckName(int deckId, string name, Action<Exception> callback)
		{
			_SaveDeckName(deckId, name,
				(Exception Exception) =>
				{
					callback(Exception);
				}
			);
		}

		/// <summary>
		/// デッキの名前を保存する
		/// Save deck name
		/// </summary>
		private void _SaveDeckName(int deckId, string name, Action<Exception> callback)
		{
			// Name validity
			string deckName = (name != null)
				? name
				: ((CurrentDeckData.DeckName == null) || (CurrentDeckData.DeckName.Equals(string.Empty)))
					? DeckNameHelper.GetName(CurrentDeckData.DeckType, deckId + 1)
					: CurrentDeckData.DeckName;

			UnityEngine.Debug.Log("Save SetName:" + deckName);

			Decks.SetName(
				deckId,
				deckName,
				(Exception Exception) =>
				{
					if (Exception != null)
					{
						DeckEditHelper.CommonProcessNetworkError(callback, Exception, "[Error] Decks.SetName : ");
						return;
					}

					callback(Exception);
				}
			);
		}

		/// <summary>
		/// Save the agents (joker itself) of a deck
		/// </summary>
		private void SaveJoker(int deckId, Action<Exception> callback)
		{
			UnityEngine.Debug.Log(
				string.Format("Save SetAgent : {0} / {1}",
					CurrentDeckData.agentID,
					CurrentDeckData.customID)
			);

			Decks.SetAgent(
				deckId,
				CurrentDeckData.agentID,
				CurrentDeckData.customID,
				(Exception Exception) =>
				{
					if (Exception != null)
					{
						DeckEditHelper.CommonProcessNetworkError(callback, Exception, "[Error] Decks.SetAgent : ");
						return;
					}

					callback(Exception);
				}
			);
		}

		/// <summary>
		/// 現在のデッキを削除する
		/// Delete current deck
		/// </summary>
		public void Delete(int deckId, Alralin.Modules.Data.Enums.UserDeckType deckType, Action<Exception> callback)
		{
			UnityEngine.Debug.Log("id:" + deckId + " / type :" + deckType);

			if (Decks == null)
			{
				UnityEngine.Debug.LogError("[Delete] Decks is not found");
				callback(null);
				return;
			}

			Decks.Delete(
				deckId,
				(Exception Exception) =>
				{
					UnityEngine.Debug.Log("[Delete Callback] deckId : " + deckId);
					if (Exception != null)
					{
						DeckEditHelper.CommonProcessNetworkError(callback, Exception, string.Empty);
						return;
					}
					callback(Exception);
				}
			);
		}

		/// <summary>
		/// Event raised when the number of cards in the deck changes.
		/// </summary>
		public System.Action EventDeckNumChanged { get; set; }

		public IEnumerable<int> GetCardIds()
		{
			foreach (EditDeckCardInfo info in CurrentDeckData.DeckCardInfos)
			{
				for (int i = 0; i < info.PossesionCount; i++)
				{
					yield return info.UserCard.CardIdArt;
				}
			}
		}

		/// <summary>
		/// Gets the card ids ( Final "Card ID" )especially for the decks.
		/// </summary>
		public List<int> GetCardIdList()
		{
			List<int> CardIdList = new List<int>();
			for (int i = 0; i < CurrentDeckData.DeckCardInfos.Count; i++)
			{
				EditDeckCardInfo Info = CurrentDeckData.DeckCardInfos[i];
				for (int p = 0; p < Info.PossesionCount; p++)
				{
					CardIdList.Add(Info.UserCard.CardIdArt);
					UnityEngine.Debug.Log(Info.UserCard.CardIdArt + " : " + Info.UserCard.CardData.Name);
				}
			}
			return CardIdList;
		}

		public ReadOnlyCollection<EditDeckCardInfo> GetCurrentDeckCardInfos()
		{
			return CurrentDeckData.DeckCardInfos.AsReadOnly();
		}

		/// <summary>
		/// Gets the information in the currend deck.
		/// </summary>
		public EditDeckCardInfo GetInfo(int cardIdArt)
		{
			return CurrentDeckData.DeckCardInfos.Where((EditDeckCardInfo info) => 
			{
				return info.UserCard.CardIdArt == cardIdArt;
			}).FirstOrDefault();
		}

		public List<EditDeckCardInfo> GetInfos(int cardId)
		{
			return CurrentDeckData.DeckCardInfos.Where((EditDeckCardInfo info) => { return info.UserCard.CardId == cardId; }).ToList();
		}

		/// <summary>
		/// 全デッキ内の指定のカードの最大数を計算する
		/// </summary>
		public int GetDeckNumInAllDecks(CardID cardID)
		{
			ReadOnlyCollection<IDeck> decks = Decks.Decks;
			int cardNum = 0;
			// Returns the highest count of this card in any single deck, not the sum across decks;
			// e.g. 2 copies in one deck and 3 in another gives 3.
			for (int i = 0, count = decks.Count; i < count; i++)
			{
				IDeck deck = decks[i];
				// Get the number of specified cards in the deck
				int num = deck.Cards.Where(cardId => { return cardId == cardID.ValForArt; }).Count();
				if (cardNum < num)
				{
					cardNum = num;
				}
			}
			return cardNum;
		}

		/// <summary>
		/// Calculates the number of user cards for a deck
		/// </summary>
		/// <param name="userCard"></param>
		/// <param name="isCheckFoil"></param>
		/// <returns></returns>
		public int GetCountInCurrentDeck(IUserCard userCard, bool isCheckFoil = true)
		{
			// With isCheckFoil the match is on the art ID, so foil and normal copies count
			// separately; without it, all variants sharing the card ID are added together.
			if (isCheckFoil)
			{
				return CurrentDeckData.DeckCardInfos.Where((EditDeckCardInfo info) => { return info.UserCard.CardIdArt == userCard.CardIdArt; })
					.Sum((EditDeckCardInfo info) => { return info.PossesionCount; });
			}
			else
			{
				return CurrentDeckData.DeckCardInfos.Where((EditDeckCardInfo info) => { return info.UserCard.CardId == userCard.CardId; })
					.Sum((EditDeckCardInfo info) => { return info.PossesionCount; });
			}
		}

		public bool IsNotEnoughCurrentInDeck(IUserCard userCard)
		{
			int countInCurrentDeck = GetCountInCurrentDeck(userCard, true);
			// True when the deck holds more copies than the user owns, e.g. owning 2 and holding
			// 3.
			return userCard.Count < countInCurrentDeck;
		}

		public bool IsNotEnoughCurrentInDeck(IUserCard userCard, int count)
		{
			return (userCard.Count < count);
		}

		/// <summary>
		/// Clear all card in the deck
		/// </summary>
		public void ClearAll()
		{
			CurrentDeckData.DeckCardInfos.Clear();
			// EventDeckNumChanged is called without a null check, so a subscriber must be set
			// before any edit method runs.
			EventDeckNumChanged();
		}

		public void ChangeAgent(int agentID, int customID)
		{
			if (CurrentDeckData == null)
			{
				return;
			}
			CurrentDeckData.agentID = agentID;
			CurrentDeckData.customID = customID;
		}

		public void SetPossesionCount(int cardId, int num)
		{
			List<EditDeckCardInfo> cardInfos = CurrentDeckData.DeckCardInfos;

			EditDeckCardInfo info = cardInfos.Where(x => x.CardID.ValForArt == cardId).FirstOrDefault();
			if (info != null)
			{
				// A count of zero or below removes the entry rather than keeping an empty one; for
				// an unknown card such a count is ignored.
				if (num > 0)
				{
					info.PossesionCount = num;
				}
				else
				{
					// This lookup finds the same entry that info already holds, so exactly one
					// entry per art ID is removed.
					EditDeckCardInfo tmpInfo
						= cardInfos.Where(x => x.CardID.ValForArt == info.CardID.ValForArt).FirstOrDefault();
					cardInfos.Remove(tmpInfo);
					cardInfos.Sort(CompareIDAsc);
				}
			}
			else
			{
				if (num > 0)
				{
					Add(cardId, num);
				}
			}

			EventDeckNumChanged();
		}

		public void Add(int cardId, int num)
		{
			// The new entry receives DefaultUserSetting first, then the requested count.
			EditDeckCardInfo info = new EditDeckCardInfo(cardId);
			info.DefaultUserSetting();
			info.PossesionCount = num;
			CurrentDeckData.DeckCardInfos.Add(info);
			// The list is re-sorted after every insertion so that it stays in CompareIDAsc order.
			CurrentDeckData.DeckCardInfos.Sort(CompareIDAsc);
			EventDeckNumChanged();
		}

		public int GetTotalCardNum()
		{
			if (CurrentDeckData == null)
			{
				return 0;
			}
			return CurrentDeckData.DeckCardInfos.Sum((EditDeckCardInfo info) => { return info.PossesionCount; });
		}

		/// <summary>
		/// Input number comparison method of the cards in the deck
		/// </summary>
		public static int CompareIDAsc(EditDeckCardInfo a, EditDeckCardInfo b)
		{
			// Null entries sort before non-null ones. The comparison uses the subtraction of
			// CardNum values, which keeps its sign only while the difference fits in an int.
			ICard aCardData = null;
			ICard bCardData = null;
			if (a == null)
			{
				if (b == null)
				{
					return 0;
				}
				return -1;
			}

			if (b == null)
			{
				return 1;
			}

			// Get card data from the card ID in the deck
			aCardData = BaseCardInfoDB.GetInfo(a.CardID);
			bCardData = BaseCardInfoDB.GetInfo(b.CardID);

			// <note>
			// Logically, you should use CardID instead of CardNum,
			// but due to design issues. I had to use this.
			// </note>
			return aCardData.CardNum - bCardData.CardNum;
		}
	}
}
