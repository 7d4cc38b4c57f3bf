/*
 * Holds the deck filter state as a lazily created singleton: the chosen ids per filter type, the
 * option-screen ids, the free-text filter and the filter definitions read from a JSON resource.
 * LoadDataList must run before SetDefaultFilter or the type-wide AddFilter, which read the loaded
 * lists. SaveTemporaryFilters and ReturnTemporaryFilters take and restore a copy of the chosen
 * ids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DeckFilter
{
	public class DeckFilterInfo
	{
		private DeckFilterInfo()
		{
			// Filters starts empty, while the option list stays null until SetFilterInOption,
			// which IsDefaultEnableFilter treats as the not-yet-set case.
			m_Filters = new Dictionary<FILTER_TYPE, List<int>>();
			TemporaryFilters = new Dictionary<FILTER_TYPE, List<int>>();

			// 同期ルールInit
			this.FilterSyncGroup =
				new FilterSyncGroup(
					new List<FilterSyncData>
					{
						new FilterSyncData(FILTER_TYPE.Rarity, 9),
						new FilterSyncData(FILTER_TYPE.Version, 2),
					}
				);
		}

		private static DeckFilterInfo m_Instance = null;
		public static DeckFilterInfo Instance
		{
			get
			{
				if (m_Instance == null)
				{
					m_Instance = new DeckFilterInfo();
				}
				return m_Instance;
			}
			private set
			{
				m_Instance = value;
			}
		}

		#region properties

		// フィルターに設定しているID
		private Dictionary<FILTER_TYPE, List<int>> m_Filters { get; set; }
		public Dictionary<FILTER_TYPE, List<int>> Filters{ get { return m_Filters; } }

		// オプション申請画面に設定しているID
		private Dictionary<FILTER_TYPE, List<int>> m_OptionFilters { get; set; }
		public Dictionary<FILTER_TYPE, List<int>> OptionFilters{ get { return m_OptionFilters; } }


		// 親フィルター
		public List<IFilterData> MainElementDatas { get; private set; }
		// 子フィルター
		public List<IFilterData> SubElementDatas { get; private set; }
		// 要素名
		public List<FilterNameData> ElementNames { get; private set; }

		// フィルターのテキスト
		public string FilterText { get; private set; }

		// 同期ルール
		public FilterSyncGroup FilterSyncGroup { get; private set; }
		#endregion properties


		private Dictionary<FILTER_TYPE, List<int>> TemporaryFilters { get; set; }

		/// <summary>
		/// 現在のフィルター情報を一時保存
		/// </summary>
		public void SaveTemporaryFilters()
		{
			TemporaryFilters = new Dictionary<FILTER_TYPE, List<int>>();

			// Each list is copied so later edits to Filters leave the snapshot unchanged.
			m_Filters.ForEach((KeyValuePair<FILTER_TYPE, List<int>> dic) =>
			{
				TemporaryFilters.Add(dic.Key, new List<int>(dic.Value));
			});
		}

		/// <summary>
		/// 保存していた一時フィルター情報をフィルターにセット
		/// </summary>
		public void ReturnTemporaryFilters()
		{
			// Replaces the dictionary rather than clearing it, so lists fetched earlier through
			// Filters or GetFilters no longer reflect the state; copying again keeps the snapshot
			// usable for another restore.
			m_Filters = new Dictionary<FILTER_TYPE, List<int>>();

			TemporaryFilters.ForEach((KeyValuePair<FILTER_TYPE, List<int>> dic) =>
			{
				m_Filters.Add(dic.Key, new List<int>(dic.Value));
			});
		}

		/// <summary>
		/// 初期フィルターセット
		/// </summary>
		public void SetDefaultFilter()
		{
			// Adds to whatever is already selected without clearing; repeats are skipped by
			// _AddFilter.
			var datas = MainElementDatas.Concat(SubElementDatas).ToList();

			datas.ForEach((IFilterData data) =>
			{
				data.Ids.ForEach((int id) =>
				{
					if (DeckFilterHelper.IsDefaultEnableFilter(data.FilterType, id))
					{
						AddFilter(data.FilterType, id);
					}
				});
			});
		}

		/// <summary>
		/// 一時保存していたフィルター情報を申請画面のリストにセットする
		/// </summary>
		public void SetFilterInOption(Dictionary<FILTER_TYPE, List<int>> filters)
		{
			// Stores the caller's dictionary itself, so later changes to it show up here.
			m_OptionFilters = filters;
		}

		/// <summary>
		/// フィルターのリストを取得
		/// </summary>
		public IEnumerator LoadDataList()
		{
			// ↓ロードしなおし対策はしていない
			if (MainElementDatas != null &&
				SubElementDatas != null &&
				ElementNames != null)
			{
				// When all three lists are loaded the resource is not read again; if any is null,
				// all three are reloaded.
				yield break;
			}

			var textElement = Resources.Load(DeckFilterHelper.PATH_FILTER_DATALIST) as TextAsset;
			FilterDatas FilterDatas = JsonUtility.FromJson<FilterDatas>(textElement.text);

			MainElementDatas = FilterDatas.MainFilter;
			SubElementDatas = FilterDatas.SubFilter;
			ElementNames = FilterDatas.FilterName;

			yield break;
		}

		public bool IsInputFilterText()
		{
			return FilterText != null && FilterText != string.Empty;
		}

		public void SetFilterText(string text)
		{
			FilterText = text;

			Debug.Log("SetFilterText : " + text);
		}

		#region filter

		public bool IsFiltered(FILTER_TYPE filterType)
		{
			List<int> list = GetFilters(filterType);

			if (list == null)
			{
				return false;
			}

			// A type whose list was emptied by RemoveFilter counts as unfiltered.
			return list.Count > 0;
		}

		public List<int> GetFilters(FILTER_TYPE filterType)
		{
			if (!m_Filters.ContainsKey(filterType))
			{
				return null;
			}

			// Returns the live list, so changes through it alter the filter state.
			return m_Filters[filterType];
		}

		public void AddFilter(FILTER_TYPE filterType)
		{
			if (m_Filters.ContainsKey(filterType) == false)
			{
				m_Filters.Add(filterType, new List<int>());
			}

			// Looks up the sub-filter entry by the enum's integer value, so SubElementDatas must
			// be loaded and ordered to match FILTER_TYPE.
			foreach (int filterNo in SubElementDatas[(int)filterType].Ids)
			{
				_AddFilter(m_Filters[filterType], filterType, filterNo);
			}
		}

		public void AddFilter(FILTER_TYPE filterType, int filterNo)
		{
			if (m_Filters.ContainsKey(filterType) == false)
			{
				m_Filters.Add(filterType, new List<int>());
			}

			// 重複待遇なしで追加を試みる
			_AddFilter(m_Filters[filterType], filterType, filterNo);
		}

		private static bool _AddFilter(List<int> list, FILTER_TYPE filterType, int filterNo)
		{
			// Keeps each list free of duplicates; returns whether the number was added.
			if (list.IndexOf(filterNo) == -1)
			{
				list.Add(filterNo);
				Debug.Log("フィルターを追加しました。: FilterType = " + filterType + " / FilterNo = " + filterNo);
				return true;
			}

			return false;
		}

		public void AllClear()
		{
			// Drops the keys too, so GetFilters returns null afterwards, unlike RemoveFilter,
			// which leaves an empty list.
			m_Filters.Clear();
		}

		public void RemoveFilter(FILTER_TYPE filterType)
		{
			if (m_Filters.ContainsKey(filterType) == false)
			{
				return;
			}

			m_Filters[filterType].Clear();
		}

		public void RemoveFilterByNo(FILTER_TYPE filterType, int filterNo)
		{
			if (m_Filters.ContainsKey(filterType) == false)
			{
				return;
			}

			_RemoveFilter(m_Filters[filterType], filterType, filterNo);
		}

		private bool _RemoveFilter(List<int> list, FILTER_TYPE filterType, int filterNo)
		{
			// 存在するなら削除する
			if (list.IndexOf(filterNo) != -1)
			{
				// One Remove is enough because _AddFilter never stores a number twice.
				list.Remove(filterNo);
				return true;
			}

			return false;
		}

		public void DBG_LogFilter()
		{
		}

		#endregion filter
	}
}
