/*
 * Holds a draw pile for a battle on top of ServerCardGroupBase's card list, keeping the initial
 * deck and gold-card ids so Reset can rebuild the pile. Initialize stores those ids and calls
 * Reset; cards then leave through PopFromTop or DeleteCard and come back through ReturnCard. Cards
 * deleted with the exclusion flag have their ids recorded in a separate list, which ReturnCard
 * trims again. The count and CanDraw queries filter the current pile by attributes looked up in
 * BaseCardInfoDB for each card, and the GetCardRandom wrappers forward to base-class Try methods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using General;
using Alralin.Modules.StaticData.Types;

namespace Battle.Server
{
	[Serializable]
	public class ServerLibraryInfo : ServerCardGroupBase
	{
		/// <summary>
		/// Passed back to AddCards on every Reset, so each rebuild uses the value given to
		/// Initialize.
		/// </summary>
		private Turn turn;
		/// <summary>
		/// Holds only ids whose Val is above 0; Reset rebuilds the pile from these and the gold
		/// list.
		/// </summary>
		private List<CardID> initDeckData = new List<CardID>();
		private List<CardID> initGoldCardData = new List<CardID>();
		/// <summary>
		/// Card ids, not card objects, of cards deleted with isExclusion; the same id can appear
		/// more than once.
		/// </summary>
		private List<CardID> excards = new List<CardID>();
		
		public ServerLibraryInfo()
		{
		}

		public ServerLibraryInfo(ServerLibraryInfo src)
			: base(src)
		{
			// Fresh lists are filled, so the copy's stored ids and excluded list change
			// independently of src's lists.
			initDeckData.AddRange(src.initDeckData);
			initGoldCardData.AddRange(src.initGoldCardData);
			excards.AddRange(src.excards);
			turn     = src.turn;
		}

		public int Num
		{
			get
			{
				return cards.Count;
			}
		}

		// 除外カードデッキ
		public List<CardID> ExclusionDeckData
		{
			get
			{
				// Returns the live list, so adding or removing through it changes the exclusion
				// state directly; ReturnCard and DeleteCard rely on this.
				return excards;
			}
		}

		public int ExclusionNum
		{
			get
			{
				return excards.Count;
			}
		}


		public void Initialize(Turn _turn, IEnumerable<CardID> cardIds, IEnumerable<CardID> goldCardIds)
		{
			turn = _turn;
			foreach (var cardId in cardIds)
			{
				// Ids with Val of zero or less are dropped. Calling Initialize again appends to
				// the stored lists rather than replacing them before Reset rebuilds.
				if (cardId.Val > 0)
				{
					initDeckData.Add(cardId);
				}
			}
			foreach (var goldCardId in goldCardIds)
			{
				if (goldCardId.Val > 0)
				{
					initGoldCardData.Add(goldCardId);
				}
			}

			Reset();
		}

		public ServerCardInfo PopFromTop()
		{
			// First on an empty sequence throws InvalidOperationException, so callers should check
			// CanDraw first; index 0 is treated as the top.
			ServerCardInfo card = cards.First();
			cards.RemoveAt(0);

			return card;
		}

		public IEnumerable<ServerCardInfo> PopFromTop(int num)
		{
			// This is a lazy iterator: no card is removed until the result is enumerated, only as
			// many as are enumerated are removed, and enumerating past the end of the pile throws.
			for (var i = 0; i < num; i++)
			{
				yield return PopFromTop();
			}
		}

		public ServerCardInfo ViewTop()
		{
			return cards.First();
		}

		public bool CanDraw(int num)
		{
			// A num of zero or less always yields true.
			return cards.Count >= num;
		}

		public bool CanDrawByCategory(CardCategory category, int num)
		{
			// Each check looks up every card's static info in BaseCardInfoDB and compares the
			// match count with num; the combined variants below chain one Where per attribute, so
			// a card must match all of them to count.
			return cards.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Category == category).Count() >= num;
		}

		public bool CanDrawByElement(CardColor element, int num)
		{
			return cards.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Color == element).Count() >= num;
		}

		public bool CanDrawByRace(CardRace race, int num)
		{
			return cards.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Race == race).Count() >= num;
		}

		public bool CanDrawByCategory_Element(CardCategory category, CardColor element, int num)
		{
			var ret = cards.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Category == category)//カテゴリ指定
							.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Color == element);//属性指定
			return (ret.Count() >= num) ? true : false;
		}

		public bool CanDrawByCategory_Race(CardCategory category, CardRace race, int num)
		{
			var ret = cards.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Category == category)//カテゴリ指定
							.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Race == race);//種族指定
			return (ret.Count() >= num) ? true : false;
		}

		public bool CanDrawByElement_Race(CardColor element, CardRace race, int num)
		{
			var ret = cards.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Color == element)//属性指定
							.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Race == race);//種族指定
			return (ret.Count() >= num) ? true : false;

		}

		public bool CanDrawByCategory_Element_Race(CardCategory category, CardColor element, CardRace race, int num)
		{
			var ret = cards.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Category == category)//カテゴリ指定
							.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Color == element)//属性指定
							.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Race == race);//種族指定
			return (ret.Count() >= num) ? true : false;
		}

		public bool CanDrawByCategory_Cost(CardCategory category, int cost, int num)
		{
			var ret = cards.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Category == category)//カテゴリ指定
							.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Cost == cost);//コスト指定
			return (ret.Count() >= num) ? true : false;
		}

		public int DrawByCategoryNum(CardCategory category)
		{
			// Uses the same filters as the CanDraw checks but returns the raw match count instead
			// of comparing it.
			return cards.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Category == category).Count();
		}

		public int DrawByElementNum(CardColor element)
		{
			return cards.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Color == element).Count();
		}

		public int DrawByRaceNum(CardRace race)
		{
			return cards.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Race == race).Count();
		}

		public int DrawByCategory_ElementNum(CardCategory category, CardColor element)
		{
			var ret = cards.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Category == category)//カテゴリ指定
							.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Color == element);//属性指定
			return ret.Count();
		}

		public int DrawByCategory_RaceNum(CardCategory category, CardRace race)
		{
			var ret = cards.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Category == category)//カテゴリ指定
							.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Race == race);//種族指定
			return ret.Count();
		}

		public int DrawByElement_RaceNum(CardColor element, CardRace race)
		{
			var ret = cards.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Color == element)//属性指定
							.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Race == race);//種族指定
			return ret.Count();

		}

		public int DrawByCategory_Element_RaceNum(CardCategory category, CardColor element, CardRace race)
		{
			var ret = cards.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Category == category)//カテゴリ指定
							.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Color == element)//属性指定
							.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Race == race);//種族指定
			return ret.Count();
		}

		public int DrawByCategory_CostNum(CardCategory category, int cost)
		{
			var ret = cards.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Category == category)//カテゴリ指定
							.Where(cardinfo => BaseCardInfoDB.GetInfo(cardinfo.BaseCardInfo.CardId).Cost == cost);//コスト指定
			return ret.Count();
		}

		public bool CheckCardById(CardID id)
		{
			return FindCardIdWereRemove(id);
		}

		public ServerCardInfo GetCardRandomByCategory(CardCategory category)
		{
			ServerCardInfo item;
			// The Try method's bool result is discarded, so the caller gets whatever it leaves in
			// item and must handle the no-match case itself.
			TryGetCardRandomByCategory(category, out item);
			return item;
		}
	
		public ServerCardInfo GetCardRandomByCategory(CardCategory[] category)
		{
			ServerCardInfo item;
			TryGetCardRandomByCategory(category, out item);
			return item;
		}

		public ServerCardInfo GetCardRandomByElement(CardColor element)
		{
			ServerCardInfo item;
			TryGetCardRandomByElement(element, out item);
			return item;
		}

		public ServerCardInfo GetCardRandomByRace(CardRace race)
		{
			ServerCardInfo item;
			TryGetCardRandomByRace(race, out item);
			return item;
		}

		public ServerCardInfo GetCardRandomByCategory_Element(CardCategory category, CardColor element)
		{
			ServerCardInfo item;
			TryGetCardRandomByCategory_Element(category, element, out item);
			return item;
		}

		public ServerCardInfo GetCardRandomByCategory_Race(CardCategory category, CardRace race)
		{
			ServerCardInfo item;
			TryGetCardRandomByCategory_Race(category, race, out item);
			return item;
		}

		public ServerCardInfo GetCardRandomByElement_Race(CardColor element, CardRace race)
		{
			ServerCardInfo item;
			TryGetCardRandomByElement_Race(element, race, out item);
			return item;
		}

		public ServerCardInfo GetCardRandomByCategory_Element_Race(CardCategory category, CardColor element, CardRace race)
		{
			ServerCardInfo item;
			TryGetCardRandomByCategory_Element_Race(category, element, race, out item);
			return item;
		}

		public ServerCardInfo GetCardRandomByCost(CardCategory category, int cost)
		{
			ServerCardInfo item;
			TryGetCardRandomByCost(category, cost, out item);
			return item;
		}

		public void Reset()
		{
			Clear();
			// Rebuilds from the stored id lists through the base-class Clear and AddCards; the
			// excluded id list is not touched, so it keeps ids recorded before the reset.
			AddCards(turn, initDeckData, initGoldCardData);
		}

		//山札にカードを戻す
		public void ReturnCard(ServerCardInfo card)
		{
			AddCard(card);
			// List.Remove drops only the first matching id, so an id excluded twice is still
			// listed once after one return.
			if (ExclusionDeckData.Contains(card.BaseCardInfo.CardId))
			{
				ExclusionDeckData.Remove(card.BaseCardInfo.CardId);
			}
		}

		public List<ServerCardInfo> DeleteCard(ServerCardInfo card, bool isExclusion = false)
		{
			// Removes at most one card, the first with this handle; the returned list has zero or
			// one entries, and only an actual removal is recorded as excluded.
			List<ServerCardInfo> removedCards = RemoveCard(card.CardHandle);
			if(removedCards.Count > 0 && isExclusion){
				ExclusionDeckData.Add(removedCards[0].BaseCardInfo.CardId);
			}
			return removedCards;
		}
		private List<ServerCardInfo> RemoveCard(CardHandle handle)
		{	List<ServerCardInfo> removedCards = new List<ServerCardInfo>();
			foreach (var card in cards)
			{
				if (card.CardHandle == handle)
				{
					removedCards.Add(card);
					
					// Removal waits until after the loop because changing cards while it is being
					// enumerated would make the enumerator throw.
					break;
				}
			}
			if(removedCards.Count > 0){
				cards.Remove (removedCards[0]);	
			}

			return removedCards;
		}
	}
}
