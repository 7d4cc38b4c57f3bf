/*
 * Shows, hides and orders the player's card list for deck building. Filtering first makes every
 * PosessionCardInfo visible, then walks the filter settings held in the shared DeckFilterInfo.
 * Each filter only hides cards that are still visible, so different filter types combine as AND
 * while the values inside one type combine as OR; the free-text match runs last and the caller's
 * callback fires afterwards. Sorting builds, once per command and direction, a chain of comparers
 * whose first non-zero result decides, and in descending order reverses only the comparers listed
 * as reversible. Both paths change the caller's list in place, and one lazily created instance
 * serves every caller.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.StaticData.Types;
using Alralin.Modules.Managers;
using System.Linq;
using DeckEdit;

namespace DeckFilter
{
	/// <summary>
	/// Holds no card data of its own: filter settings live in DeckFilterInfo, and the current sort
	/// choice lives in the properties below, which the comparers read while List.Sort runs.
	/// </summary>
	public class DeckFilterProcess
	{
		/// <summary>
		/// Backing field for Instance; it stays null until Instance is first read.
		/// </summary>
		static DeckFilterProcess instance;

		private DeckFilterProcess() 
		{
			// Info is the shared DeckFilterInfo singleton, so filter settings made elsewhere
			// through it are the ones ProcessDetailFilter applies.
			Info = DeckFilterInfo.Instance;
			// Starts with an empty comparer cache; GetSortFuncs fills it one command and direction
			// at a time.
			m_SortFuncInfo = new SortFuncInfo();
			// Ascending is the default direction until one of the sort methods sets it.
			SelectedIsAscending = true;
		}
		
		public static DeckFilterProcess Instance
		{
			get
			{
				// The private constructor can only run here, on the first read of Instance.
				if (instance == null) 
				{
					instance = new DeckFilterProcess();
				}
				
				return instance;
			}
		}

		/// <summary>
		/// AllClear reassigns this from DeckFilterInfo.Instance before clearing, so clearing and
		/// later filtering act on the same object.
		/// </summary>
		private DeckFilterInfo Info { get; set; }
		/// <summary>
		/// Cache of FuncParam entries keyed by sort command and direction; each holds the comparer
		/// chain and the commands whose results flip in descending order.
		/// </summary>
		private SortFuncInfo m_SortFuncInfo { get; set; }
		/// <summary>
		/// Last command passed to either sort method; public so callers can read which sort is
		/// active.
		/// </summary>
		public SIMPLE_SORT_COMMAND_ALL SimpleSortCommand { get; private set; }

		/// <summary>
		/// Comparer chain chosen by GetSortFuncs; CompareAsc reads it on every comparison, so it
		/// must be set before list.Sort runs.
		/// </summary>
		private FuncParam SelectedFuncParam { get; set; }
		/// <summary>
		/// Read when picking the cached FuncParam and again during comparison by CompareAsc,
		/// CompareBP and CompareCost.
		/// </summary>
		private bool SelectedIsAscending { get; set; }

        private void DBG_LOG(List<PosessionCardInfo> list, SIMPLE_SORT_COMMAND_ALL command)
		{
		}

		#region フィルター処理

		/// <summary>
		/// すべてのフィルターを一度クリアします
		/// </summary>
		public void AllClear()
        {
			// Fetches the current shared instance before clearing, so the clear reaches the same
			// object later filter runs read.
			Info = DeckFilterInfo.Instance;
            Info.AllClear();
            Info.SetFilterText(null);
		}

		/// <summary>
		/// 簡易フィルター処理を行います
		/// </summary>
		public void ProcessSimpleFilter(List<PosessionCardInfo> list, CardColor color, Action EventListUpdate)
		{
            // ■ 一度すべてのフィルターを解除
            FilterAllActive(list, true);

			// ■ 属性フィルター
			Info.RemoveFilter(FILTER_TYPE.Color);
			// CardColor.Dummy adds the colour filter with every value of the filter data, "all"
			// (-1) included, so no card is hidden by colour.
			if (color == CardColor.Dummy)
				Info.AddFilter(FILTER_TYPE.Color);
			else
				Info.AddFilter(FILTER_TYPE.Color, (int)color);

			// ■ 詳細条件分岐
			ProcessDetailFilter(list, EventListUpdate);
		}

		/// <summary>
		/// 詳細フィルター処理を行います
		/// </summary>
		public void ProcessDetailFilter(List<PosessionCardInfo> list, Action EventListUpdate)
		{
			// ■ 一度すべて表示に
			FilterAllActive(list, true);

			// ■ コストフィルターから実行
			foreach (var data in Info.Filters)
			{
				// Every filter below only hides cards that are still visible, so the order of
				// entries in Info.Filters does not change the result: a card stays shown only if
				// it passes each filter type present. Each key is also written to the Unity
				// console on every run.
				UnityEngine.Debug.Log(data.Key);
				// Example: with Cost values {2, 3} and Color values holding
				// DeckFilterDefine.ELEMENT_ID_ALL, a cost-4 card is hidden here and the colour
				// filter returns early without hiding anything.
				if (data.Key == FILTER_TYPE.Cost)
					FilterCost(list, data.Value);

				if (data.Key == FILTER_TYPE.Category)
					FilterCategorys(list, data.Value);

				if (data.Key == FILTER_TYPE.Color)
					FilterElement(list, data.Value);

				if (data.Key == FILTER_TYPE.Rarity)
					FilterRarity(list, data.Value);

				if (data.Key == FILTER_TYPE.Race)
					FilterRace(list, data.Value);

				if (data.Key == FILTER_TYPE.Version)
					FilterDischargeVersion(list, data.Value);

				if (data.Key == FILTER_TYPE.DOB)
					FilterDOB(list, data.Value);

				if (data.Key == FILTER_TYPE.Foil)
					FilterFoil(list, data.Value);

				if (data.Key == FILTER_TYPE.IsHave)
					FilterIsHave(list, data.Value);

				if (data.Key == FILTER_TYPE.Favorite)
					FilterFavorite(list, data.Value);

				if (data.Key == FILTER_TYPE.Gold)
					FilterIsGold(list, data.Value);
			}

			// Runs after the list filters, so it only tests cards they left visible.
			FilterText(list);
			
			// The callback is optional; a null one is skipped.
			if (EventListUpdate != null)
				EventListUpdate();
		}

		/// <summary>
		/// フィルタリングされているか取得
		/// </summary>
		public bool IsFiltered(FILTER_TYPE filterType)
		{
			// Answers from the stored settings in DeckFilterInfo, not from the visibility of any
			// card list.
			return Info.IsFiltered(filterType);
		}

		#region お問い合わせテキスト
		/// <summary>
		/// お問い合わせテキスト
		/// </summary>
		private void FilterText(List<PosessionCardInfo> list)
		{
			// 入力されてなければ何もしない
			if (!Info.IsInputFilterText())
				return;
			
			// Read once so every card in this pass is tested against the same text.
			string text = Info.FilterText;
			
			// ■ 対象のカードの名前に文字が含まれていないカードは非表示に
			list.Where((info) => { return info.ActiveInHierarchy == true;})
			.Where((info) => { return !IsMatchText(info, text); })
			.ToList()
			.ForEach(x => { x.SetActiveInHierarchy(false); });
		}

		/// <summary>
		/// テキスト入力にマッチするかどうか
		/// </summary>
		private bool IsMatchText(PosessionCardInfo info, string text)
		{
			// Checks the name, the card text, then each ability of the card data on the user card;
			// the first hit returns true and null fields are skipped. string.IndexOf(string)
			// compares with the current culture and is case-sensitive, so "abc" does not match
			// "ABC".
			ICard card = info.UserCard.CardData;
			
			// 名前にテキストが入ってるカードは含む
			if ((card.Name != null) && (card.Name.IndexOf(text) != -1))
				return true;
			
			// テキストにテキストが入ってるカードは含む
			if ((card.Text != null) && (card.Text.IndexOf(text) != -1))
				return true;
			
			// 能力にテキストが入ってるカードは含む
			if (card.Abilities.Where((string ability) => { return ((ability != null) && (ability.IndexOf(text) != -1)); }).Any())
				return true;
			
			// No field held the text, so FilterText hides this card.
			return false;
		}
		#endregion

		#region System.List.Filters

		/// <summary>
		/// すべての表示状態を設定
		/// </summary>
		private void FilterAllActive (List<PosessionCardInfo> list, bool isActive)
		{
			// Sets every card regardless of its current state; the filters call it with false when
			// a filter type has no values selected.
			foreach (var data in list)
			{
				data.SetActiveInHierarchy(isActive);
			}
		}

		/// <summary>
		/// コストでリストを絞る
		/// </summary>
		/// <param name="list">List.</param>
		private void FilterCost (List<PosessionCardInfo> list, List<int> values)
		{
			// Empty values hide every card; values holding DeckFilterDefine.ELEMENT_ID_ALL leave
			// the list as it is; otherwise a visible card stays only if its cost, read from
			// StaticDataManager by CardID, is one of the values, e.g. {2, 5} hides a cost-3 card.
			// ToList is needed because ForEach is a List<T> method.
			if (values.Count == 0)
			{
				FilterAllActive(list, false);
				return;
			}
			
			// 全てのカードの場合は必要なし
			if (values.IndexOf(DeckFilterDefine.ELEMENT_ID_ALL) != -1)
				return;
			
			// 指定したコストを含まない場合非表示に
			list.Where((info) => { return info.ActiveInHierarchy == true;})
				.Where((info) => { return values.IndexOf(StaticDataManager.Instance.GetCard((int)info.CardID.Val).Cost) == -1; })
					.ToList()
					.ForEach(x => { x.SetActiveInHierarchy(false); });
		}

		/// <summary>
		/// カテゴリリストを絞る
		/// </summary>
		/// <param name="list">List.</param>
		private void FilterCategorys (List<PosessionCardInfo> list, List<int> values)
		{
			// Same empty and all rules as FilterCost. Value 1 is special: it accepts any category
			// except Trigger and Intercept; every other value must equal the card's category as an
			// int. A card is kept as soon as one value accepts it.
			if (values.Count == 0)
			{
				FilterAllActive(list, false);
				return;
			}
			
			// 全てのカードの場合は必要なし
			if (values.IndexOf(DeckFilterDefine.ELEMENT_ID_ALL) != -1)
				return;
			
			// 指定した属性を含まない場合非表示に
			foreach (var info in list.Where((info) => { return info.ActiveInHierarchy == true;}))
			{
				bool isSame = false;
				foreach (var value in values)
				{
					// Example: values {1} keep a Monster card and hide a Trigger card.
					if (value == 1)
					{
						if ((info.Card.Category != CardCategory.Trigger) && (info.Card.Category != CardCategory.Intercept))
						{
							isSame = true;
							break;
						}
					}
					else if ((int)info.Card.Category == value)
					{
						isSame = true;
						break;
					}
				}

				// Only cards that no value accepted are hidden; cards already hidden were never
				// visited.
				if (isSame == false)
				{
					info.SetActiveInHierarchy(false);
				}
			}
		}

		/// <summary>
		/// 属性リストを絞る
		/// </summary>
		/// <param name="list">List.</param>
		private void FilterElement (List<PosessionCardInfo> list, List<int> values)
		{
			// Same empty and all rules as FilterCost, matched against the card's Color from
			// StaticDataManager; ProcessSimpleFilter sets the values this filter sees.
			if (values.Count == 0)
			{
				FilterAllActive(list, false);
				return;
			}
			
			// 全てのカードの場合は必要なし
			if (values.IndexOf(DeckFilterDefine.ELEMENT_ID_ALL) != -1)
				return;
			
			// 指定した属性を含まない場合非表示に
			list.Where((info) => { return info.ActiveInHierarchy == true;})
				.Where((info) => { return values.IndexOf((int)StaticDataManager.Instance.GetCard((int)info.CardID.Val).Color) == -1; })
					.ToList()
					.ForEach(x => { x.SetActiveInHierarchy(false); });
		}

		/// <summary>
		/// レアリティリストを絞る
		/// </summary>
		/// <param name="list">List.</param>
		private void FilterRarity (List<PosessionCardInfo> list, List<int> values)
		{
			// Same rules as FilterCost, matched against the rarity from StaticDataManager as an
			// int.
			if (values.Count == 0)
			{
				FilterAllActive(list, false);
				return;
			}
			
			// 全てのカードの場合は必要なし
			if (values.IndexOf(DeckFilterDefine.ELEMENT_ID_ALL) != -1)
				return;
			
			// 指定した属性を含まない場合非表示に
			list.Where((info) => { return info.ActiveInHierarchy == true;})
				.Where((info) => { return values.IndexOf((int)StaticDataManager.Instance.GetCard((int)info.CardID.Val).Rarity) == -1; })
					.ToList()
					.ForEach(x => { x.SetActiveInHierarchy(false); });
		}

		/// <summary>
		/// Foilリストを絞る
		/// </summary>
		/// <param name="list">List.</param>
		private void FilterFoil (List<PosessionCardInfo> list, List<int> values)
		{
			// No all-value shortcut here: each card maps to 2 when its art ID is foil and to 1
			// otherwise, and stays only if that number is selected, so {1, 2} keeps every card and
			// {2} keeps only foil arts. Empty values still hide everything.
			if (values.Count == 0)
			{
				FilterAllActive(list, false);
				return;
			}
			
			// 指定した属性を含まない場合非表示に
			list.Where((info) => { return info.ActiveInHierarchy == true;})
				.Where((info) => { return values.IndexOf(UserPossessionCardDataManager.Instance.IsFoil(info.UserCard.CardIdArt) ? 2 : 1) == -1; })
					.ToList()
					.ForEach(x => { x.SetActiveInHierarchy(false); });
		}

		/// <summary>
		/// 種族リストを絞る
		/// </summary>
		/// <param name="list">List.</param>
		private void FilterRace (List<PosessionCardInfo> list, List<int> values)
		{
			// Same rules as FilterCost, matched against the race from StaticDataManager as an int.
			if (values.Count == 0)
			{
				FilterAllActive(list, false);
				return;
			}
			
			// 全てのカードの場合は必要なし
			if (values.IndexOf(DeckFilterDefine.ELEMENT_ID_ALL) != -1)
				return;
			
			// 指定した属性を含まない場合非表示に
			list.Where((info) => { return info.ActiveInHierarchy == true;})
				.Where((info) => { return values.IndexOf((int)StaticDataManager.Instance.GetCard((int)info.CardID.Val).Race) == -1; })
					.ToList()
					.ForEach(x => { x.SetActiveInHierarchy(false); });
		}

		/// <summary>
		/// 放出バージョンリストを絞る
		/// </summary>
		/// <param name="list">List.</param>
		private void FilterDischargeVersion (List<PosessionCardInfo> list, List<int> values)
		{
			// Same rules as FilterCost, matched against the discharge version from
			// StaticDataManager as an int.
			if (values.Count == 0)
			{
				FilterAllActive(list, false);
				return;
			}
			
			// 全てのカードの場合は必要なし
			if (values.IndexOf(DeckFilterDefine.ELEMENT_ID_ALL) != -1)
				return;
			
			// 指定した属性を含まない場合非表示に
			list.Where((info) => { return info.ActiveInHierarchy == true;})
				.Where((info) => { return values.IndexOf((int)StaticDataManager.Instance.GetCard((int)info.CardID.Val).DischargeVer) == -1; })
					.ToList()
					.ForEach(x => { x.SetActiveInHierarchy(false); });
		}

		/// <summary>
		/// OPリストを絞る
		/// </summary>
		/// <param name="list">List.</param>
		private void FilterDOB (List<PosessionCardInfo> list, List<int> values)
		{
			// Same rules as FilterCost, but the number compared comes from
			// DeckEditHelper.GetCardOp on the user card's CardId rather than from static data.
			if (values.Count == 0)
			{
				FilterAllActive(list, false);
				return;
			}
			
			// 全てのカードの場合は必要なし
			if (values.IndexOf(DeckFilterDefine.ELEMENT_ID_ALL) != -1)
				return;
			
			// 指定した属性を含まない場合非表示に
			list.Where((info) => { return info.ActiveInHierarchy == true;})
				.Where((info) => { return values.IndexOf(DeckEditHelper.GetCardOp(info.UserCard.CardId)) == -1; })
					.ToList()
					.ForEach(x => { x.SetActiveInHierarchy(false); });
		}

		/// <summary>
		/// お気に入りリストを絞る
		/// </summary>
		/// <param name="list">List.</param>
		private void FilterFavorite (List<PosessionCardInfo> list, List<int> values)
		{
			// 指定が無い場合は何もしない
			if (values.Count != 1)
				return;

			// 1=お気に入りOnly
			var isFavorite = (values[0] == 1);
			
			// 指定した属性を含まない場合非表示に
			list.Where((info) => { return info.ActiveInHierarchy == true;})
				.Where((info) => { return isFavorite != info.UserCard.IsFavourite; })
					.ToList()
					.ForEach(x => { x.SetActiveInHierarchy(false); });
		}

		/// <summary>
		/// 所持リストを絞る
		/// </summary>
		/// <param name="list">List.</param>
		private void FilterIsHave (List<PosessionCardInfo> list, List<int> values)
		{
			// Ownership is checked per art ID: owned maps to 1 and not owned to 2, the reverse of
			// the foil mapping, so {1} keeps owned arts only. Empty values hide every card.
			if (values.Count == 0)
			{
				FilterAllActive(list, false);
				return;
			}

			// ※全ての項目を選択している場合はここに来ていないので、注意
			// ※「所持している」と「持ってない」はアートIDで判断

			// 指定した属性を含まない場合非表示に
			list.Where((info) => { return info.ActiveInHierarchy == true;})
				.Where((info) => { return values.IndexOf(UserPossessionCardDataManager.Instance.IsHave(info.UserCard.CardIdArt) ? 1 : 2) == -1; })
					.ToList()
					.ForEach(x => { x.SetActiveInHierarchy(false); });
		}

		/// <summary>
		/// ゴールドリストを絞る
		/// </summary>
		/// <param name="list">List.</param>
		private void FilterIsGold (List<PosessionCardInfo> list, List<int> values)
		{
			// Gold arts map to 1 and other arts to 2; a card stays only if its number is in
			// values, and empty values hide every card.
			if (values.Count == 0)
			{
				FilterAllActive(list, false);
				return;
			}

			// ※全ての項目を選択している場合はここに来ていないので、注意
			
			// 指定した属性を含まない場合非表示に
			list.Where((info) => { return info.ActiveInHierarchy == true;})
				.Where((info) => { return values.IndexOf(UserPossessionCardDataManager.Instance.IsGold(info.UserCard.CardIdArt) ? 1 : 2) == -1; })
					.ToList()
					.ForEach(x => { x.SetActiveInHierarchy(false); });
		}
		#endregion

		#endregion


		#region 詳細絞込みソート
		/// <summary>
		/// 簡易ソート処理を行います
		/// </summary>
		public void ProcessSimpleSort(List<PosessionCardInfo> list, SIMPLE_SORT_COMMAND_ALL command, bool isAscending, Action EventListUpdate = null)
		{
			// These assignments must precede list.Sort: GetSortFuncs keys its cache on
			// SelectedIsAscending, and SimpleSortFunc and the comparers read these properties on
			// each call.
			SimpleSortCommand = command;
			SelectedIsAscending = isAscending;
			SelectedFuncParam = GetSortFuncs(command);
			// List<T>.Sort is not stable, so cards that every comparer in the chain treats as
			// equal can end up in either order.
			list.Sort(SimpleSortFunc);

            DBG_LOG(list, command);

			// The callback is optional and runs only after sorting finishes.
			if (EventListUpdate != null)
				EventListUpdate();
		}

		/// <summary>
		/// 簡易ソート処理を行います
		/// </summary>
		public void ProcessSimpleSortEditDeck(List<EditDeckCardInfo> list, SIMPLE_SORT_COMMAND_ALL command, bool isAscending = true, Action EventListUpdate = null)
		{
			// Same steps as ProcessSimpleSort for the deck being edited. SimpleSortFunc takes
			// PosessionCardInfo, and method-group conversion lets it compare these elements, so
			// EditDeckCardInfo must be convertible to PosessionCardInfo.
			SimpleSortCommand = command;
			SelectedIsAscending = isAscending;
			SelectedFuncParam = GetSortFuncs(command);
			list.Sort(SimpleSortFunc);

			if (EventListUpdate != null)
				EventListUpdate();
		}

		/// <summary>
		/// Comparison handed to List.Sort; it holds no state of its own and relies on the
		/// properties set just before sorting.
		/// </summary>
		private int SimpleSortFunc(PosessionCardInfo a, PosessionCardInfo b)
		{
			return CompareAsc(a, b, SimpleSortCommand);
		}

		private int CompareAsc(PosessionCardInfo a, PosessionCardInfo b, SIMPLE_SORT_COMMAND_ALL command)
		{
			// Runs the chain in order and stops at the first comparer that tells the cards apart;
			// funcNo then indexes that comparer.
			var funcs = SelectedFuncParam.Funcs;

			int result = 0;
			int funcNo = 0;
			for (int i = 0; i < funcs.Count; i++)
			{
				result = funcs[i](a, b);
				if (result != 0)
				{
					break;
				}

				// funcNo reaches funcs.Count only when every comparer returned 0; the check below
				// tests result first, so it never indexes past the end in that case.
				funcNo++;
			}

			// 降順なのでたまにある反転適応
			if (!SelectedIsAscending && result != 0 && SelectedFuncParam.DescendingSortFuncs.Where((reverseFunc) =>
				{
					var sortFunc = GetSortFunc(reverseFunc);
					// Comparers are matched by method name, because GetSortFunc builds a new
					// delegate on each call.
					return sortFunc.Method.Name.Equals(funcs[funcNo].Method.Name);
				}).Any())
			{
				// A reversible comparer's result becomes 1 or -1 of opposite sign. Example, COST
				// descending: costs 3 and 5 give CompareCost -2, which becomes 1, so the cost-5
				// card comes first; two cost-4 cards decided by CompareDischarge keep its
				// ascending result.
				return result < 0 ? 1 : -1;
			}

			// Ascending order, or a deciding comparer outside the reversible list, returns the
			// value unchanged, including 0.
			return result;
		}

		/// <summary>
		/// Returns the cached FuncParam for this command and the current direction, or builds one.
		/// The chain itself does not depend on direction but the cache key does, so
		/// SelectedIsAscending must already hold the new direction.
		/// </summary>
		private FuncParam GetSortFuncs(SIMPLE_SORT_COMMAND_ALL command)
		{
			if (m_SortFuncInfo.IsContain(command, SelectedIsAscending))
			{
				return m_SortFuncInfo.GetParam(command, SelectedIsAscending);
			}

			// After CreateFuncParam, GetParam returns the entry for this key, and SetParam fills
			// it at the end; the braces below only scope the locals.
			m_SortFuncInfo.CreateFuncParam(command, SelectedIsAscending);
			{
				var p = m_SortFuncInfo.GetParam(command, SelectedIsAscending);

				//ソート実行の関数をリスト化
				var funcs = new List<Func<PosessionCardInfo, PosessionCardInfo, int>>();

				//反転ソートする時に使用するリスト化
				var descendingFuncs = new List<SIMPLE_SORT_COMMAND_ALL>();

				//カードIDソートに関してはイベントカードからのソートになる
				if (command == SIMPLE_SORT_COMMAND_ALL.ID)
				{
					// For ID, both the discharge version and the ID comparers flip in descending
					// order, while category and colour stay ascending.
					descendingFuncs.Add(SIMPLE_SORT_COMMAND_ALL.DISCHARGE);
					descendingFuncs.Add(SIMPLE_SORT_COMMAND_ALL.ID);

					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.DISCHARGE));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.ID));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.CATEGORY));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.ELEMENT));
				}
				else if (command == SIMPLE_SORT_COMMAND_ALL.GET_STATE)
				{ //VEC-2932 ソートに入手状態を追加
					// From here each command puts its own comparer first and marks it reversible,
					// followed by discharge version, category, colour and ID as ascending
					// tie-breakers.
					descendingFuncs.Add(SIMPLE_SORT_COMMAND_ALL.GET_STATE);

					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.GET_STATE));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.DISCHARGE));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.CATEGORY));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.ELEMENT));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.ID));
				}
				else if (command == SIMPLE_SORT_COMMAND_ALL.RARITY)
				{
					descendingFuncs.Add(SIMPLE_SORT_COMMAND_ALL.RARITY);

					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.RARITY));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.DISCHARGE));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.CATEGORY));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.ELEMENT));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.ID));
				}
				else if (command == SIMPLE_SORT_COMMAND_ALL.BP)
				{
					descendingFuncs.Add(SIMPLE_SORT_COMMAND_ALL.BP);

					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.BP));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.DISCHARGE));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.CATEGORY));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.ELEMENT));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.ID));
				}
				else if (command == SIMPLE_SORT_COMMAND_ALL.OP)
				{
					descendingFuncs.Add(SIMPLE_SORT_COMMAND_ALL.OP);

					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.OP));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.DISCHARGE));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.CATEGORY));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.ELEMENT));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.ID));
				}
				else if (command == SIMPLE_SORT_COMMAND_ALL.COST)
				{
					descendingFuncs.Add(SIMPLE_SORT_COMMAND_ALL.COST);

					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.COST));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.DISCHARGE));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.CATEGORY));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.ELEMENT));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.ID));
				}
				else if (command == SIMPLE_SORT_COMMAND_ALL.CATEGORY)
				{
					// Category already leads this chain, so it has no second category comparer.
					descendingFuncs.Add(SIMPLE_SORT_COMMAND_ALL.CATEGORY);

					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.CATEGORY));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.DISCHARGE));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.ELEMENT));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.ID));
				}
				else if (command == SIMPLE_SORT_COMMAND_ALL.RACE)
				{
					descendingFuncs.Add(SIMPLE_SORT_COMMAND_ALL.RACE);

					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.RACE));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.DISCHARGE));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.CATEGORY));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.ELEMENT));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.ID));
				}
                else if (command == SIMPLE_SORT_COMMAND_ALL.IN_DECK)
                {
					// IN_DECK adds nothing to descendingFuncs, so a descending request does not
					// reverse this order of category, colour, cost, discharge version and ID.
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.CATEGORY));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.ELEMENT));
                    funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.COST));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.DISCHARGE));
					funcs.Add(GetSortFunc(SIMPLE_SORT_COMMAND_ALL.ID));
                }

				// A command matched by no branch stores empty lists, and CompareAsc then returns 0
				// for every pair.
				p.SetParam(funcs, descendingFuncs);
				return p;
			}
		}

		/// <summary>
		/// Maps a command to its comparer method; a command with no branch here, such as IN_DECK,
		/// yields null.
		/// </summary>
		private Func<PosessionCardInfo, PosessionCardInfo, int> GetSortFunc(SIMPLE_SORT_COMMAND_ALL command)
		{
			Func<PosessionCardInfo, PosessionCardInfo, int> func = null;
			if (command == SIMPLE_SORT_COMMAND_ALL.ID)
			{
				func = CompareId;
			}
			else if (command == SIMPLE_SORT_COMMAND_ALL.GET_STATE)
			{ //VEC-2932 ソートに入手状態を追加
				func = CompareGetStatus;
			}
			else if (command == SIMPLE_SORT_COMMAND_ALL.RARITY)
			{
				func = CompareRarity;
			}
			else if (command == SIMPLE_SORT_COMMAND_ALL.BP)
			{
				func = CompareBP;
			}
            else if (command == SIMPLE_SORT_COMMAND_ALL.COST)
            {
                func = CompareCost;
            }
            else if (command == SIMPLE_SORT_COMMAND_ALL.OP)
			{
				func = CompareOP;
			}
            else if (command == SIMPLE_SORT_COMMAND_ALL.CATEGORY)
            {
                func = CompareCategory;
            }
            else if (command == SIMPLE_SORT_COMMAND_ALL.RACE)
			{
				func = CompareRace;
			}
            else if (command == SIMPLE_SORT_COMMAND_ALL.DISCHARGE)
            {
                func = CompareDischarge;
            }
            else if (command == SIMPLE_SORT_COMMAND_ALL.ELEMENT)
			{
                // ELEMENT is ordered by the card's Color value.
                func = CompareColor;
			}

			return func;
        }

        private int CompareId(PosessionCardInfo info, PosessionCardInfo info2)
        {
            // Orders by card number, then by art ID, so different arts of one card sit together in
            // art ID order.
            int result = info.UserCard.CardData.CardNum - info2.UserCard.CardData.CardNum;
            if (result == 0)
            {
                result = info.UserCard.CardIdArt - info2.UserCard.CardIdArt;
            }
            return result;
        }

        private int CompareRarity(PosessionCardInfo info, PosessionCardInfo info2)
        {
            // PR is handled apart from the numeric order: a PR card comes before any other rarity
            // and two PR cards tie. Because RARITY is reversible, a descending sort moves PR cards
            // to the end.
            if (info.UserCard.CardData.Rarity == CardRarity.PR || info2.UserCard.CardData.Rarity == CardRarity.PR)
            {
                int resultPR = (int)info.UserCard.CardData.Rarity - (int)info2.UserCard.CardData.Rarity;
                if (resultPR == 0) return resultPR;

                if (info.UserCard.CardData.Rarity == CardRarity.PR)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
            // Without PR, the rarity enum values decide, read from info.Card rather than
            // UserCard.CardData.
            return (int)info.Card.Rarity - (int)info2.Card.Rarity;
        }

        private int CompareBP(PosessionCardInfo info, PosessionCardInfo info2)
        {
            // Two monsters compare by their first BattlePoint entry; two non-monsters fall back to
            // category order.
            if (IsMonser(info.Card) || IsMonser(info2.Card))
            {
                if (IsMonser(info.Card) && IsMonser(info2.Card))
                {
                    return info.Card.BattlePoint[0] - info2.Card.BattlePoint[0];
                }
                else if (IsTriggerOrIntercept(info.Card))
                {
                    // A Trigger or Intercept card goes after a monster. The descending branch
                    // returns the opposite sign because CompareAsc flips BP results, so -1 becomes
                    // 1 and it still ends up after.
                    return SelectedIsAscending ? 1 : -1;
                }
                else
                {
                    // Otherwise the first argument goes first, in both directions once CompareAsc
                    // has flipped the descending result.
                    return SelectedIsAscending ? -1 : 1;
                }
            }
            return (int)info.Card.Category - (int)info2.Card.Category;
        }

        private int CompareCost(PosessionCardInfo info, PosessionCardInfo info2)
        {
            // When COST leads the chain, Trigger cards stay after all others in either direction
            // by the same sign trick as CompareBP. Under IN_DECK, COST is not reversible, so a
            // descending sort puts triggers first. Two triggers tie here and later comparers order
            // them.
            if (IsTrigger(info.Card) || IsTrigger(info2.Card))
            {
                if (IsTrigger(info.Card) && IsTrigger(info2.Card))
                {
                    return 0;
                }
                else if (IsTrigger(info.Card))
                {
                    return SelectedIsAscending ? 1 : -1;
                }
                else
                {
                    return SelectedIsAscending ? -1 : 1;
                }
            }
            // Non-trigger cards compare by cost, e.g. 2 against 5 gives -3.
            return info.Card.Cost - info2.Card.Cost;
        }

        private int CompareOP(PosessionCardInfo info, PosessionCardInfo info2)
        {
            // Compares the numbers from DeckEditHelper.GetCardOp, the same value FilterDOB
            // matches.
            return DeckEditHelper.GetCardOp(info.UserCard.CardId) - DeckEditHelper.GetCardOp(info2.UserCard.CardId);
		}

        private int CompareCategory(PosessionCardInfo info, PosessionCardInfo info2)
        {
            // Monster and EvoMonster count as one group here, so later comparers order them; other
            // categories go by enum value.
            if (IsMonser(info.Card) && IsMonser(info2.Card))
            {
                return 0;
            }
            return (int)info.Card.Category - (int)info2.Card.Category;
        }

        private int CompareRace(PosessionCardInfo info, PosessionCardInfo info2)
        {
            return  (int)info.Card.Race - (int)info2.Card.Race;
        }

        private int CompareColor(PosessionCardInfo info, PosessionCardInfo info2)
        {
            return (int)info.Card.Color - (int)info2.Card.Color;
        }

		//VEC-2932 ソートに入手状態を追加
		private int CompareGetStatus(PosessionCardInfo info, PosessionCardInfo info2)
		{
			// Orders by the user card's Status enum value.
			return (int)info.UserCard.Status - (int)info2.UserCard.Status;
		}

		private int CompareDischarge(PosessionCardInfo info, PosessionCardInfo info2)
        {
            // Unlike CompareRarity, a PR discharge version goes after all other versions; it is
            // reversed only where DISCHARGE is in the reversible list, which is the ID sort, so PR
            // cards come first there when descending.
            if (info.UserCard.CardData.DischargeVer == CardDischargeVersion.PR || info2.UserCard.CardData.DischargeVer == CardDischargeVersion.PR)
            {
                int resultPR = (int)info.Card.DischargeVer - (int)info2.Card.DischargeVer;
                if (resultPR == 0) return resultPR;
                if (info.UserCard.CardData.DischargeVer == CardDischargeVersion.PR)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }

            }
            // Other versions compare by enum value.
            return (int)info.Card.DischargeVer - (int)info2.Card.DischargeVer;
        }

        /// <summary>
        /// Monster and EvoMonster both count as monsters for BP and category ordering.
        /// </summary>
        private bool IsMonser(ICard card)
        {
            return (card.Category == CardCategory.Monster || card.Category == CardCategory.EvoMonster);
        }

        private bool IsTrigger(ICard card)
        {
            return card.Category == CardCategory.Trigger;
        }

        /// <summary>
        /// Used only by CompareBP to send these two categories after monsters.
        /// </summary>
        private bool IsTriggerOrIntercept(ICard card)
        {
            return (card.Category == CardCategory.Trigger || card.Category == CardCategory.Intercept);
        }

		#endregion

	}
}
