/*
 * Serializable data for the deck filter and sort. FilterDatas holds the main and sub filters and
 * their names, as filled by Unity serialization. FilterSyncGroup links toggles that stand for the
 * same choice, so switching one switches the others. SortFuncInfo keeps one FuncParam of
 * comparison functions per sort command and direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DeckEdit;
using UnityEngine;
using UnityEngine.UI;

namespace DeckFilter
{
    // フィルタで使う情報の基本クラス
    [Serializable]
    public class FilterDatas
    {
        /// <summary>
        /// These lists are set only by serialization. Until data is loaded they are null, and
        /// MainFilter and SubFilter throw when read.
        /// </summary>
        [SerializeField]
        private List<FilterData> m_MainFilter = null;
        [SerializeField]
        private List<FilterData> m_SubFilter = null;
        [SerializeField]
        private List<FilterNameData> m_FilterName = null;

        public List<IFilterData> MainFilter
        {
            get
            {
                // Builds a new list on every read, so changes to the returned list do not reach
                // the stored filters.
                return m_MainFilter.Select(x => x as IFilterData).ToList();
            }
        }

        public List<IFilterData> SubFilter
        {
            get
            {
                return m_SubFilter.Select(x => x as IFilterData).ToList();
            }
        }

        public List<FilterNameData> FilterName
        {
            get
            {
                // Unlike the two getters above, this returns the stored list itself.
                return m_FilterName;
            }
        }
    }

    // フィルタのデータ
    [Serializable]
    public class FilterData : IAccordionElementData, IFilterData
    {
        // フィルタタイプ
        [SerializeField]
        protected FILTER_TYPE m_Type;
        // フィルタ名
        [SerializeField]
        protected string m_Name;
        // 要素
        [SerializeField]
        protected List<int> m_Elements = null;

        public FILTER_TYPE FilterType
        {
            get
            {
                return m_Type;
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<int> Ids
        {
            get
            {
                // AsReadOnly wraps the list instead of copying it, so it shows later changes to
                // m_Elements but cannot be changed through it.
                return m_Elements.AsReadOnly();
            }
        }
    }

    [Serializable]
    public class FilterNameData
    {
        // フィルタタイプ
        [SerializeField]
        protected FILTER_TYPE m_Type; 
        // フィルタ名
        [SerializeField]
        protected string m_Name;
        // 要素
        [SerializeField]
        protected List<string> m_Elements = null;

        public FILTER_TYPE FilterType
        {
            get
            {
                return m_Type;
            }
        }

        public string Name
        {
            get
            {
                return m_Name;
            }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<string> Elements
        {
            get
            {
                return m_Elements.AsReadOnly();
            }
        }
    }

    // フィルタの同期情報
    [Serializable]
    public class FilterSyncData
    {
        // フィルタのタイプ
        [SerializeField]
        protected FILTER_TYPE m_FilterType;

        // element
        [SerializeField]
        protected int m_ElementId;

        /// <summary>
        /// The filter type and element id together form the key that IsNeedSync, GetSyncData and
        /// Sync compare.
        /// </summary>
        public FilterSyncData(FILTER_TYPE filterType, int elementId)
        {
            m_FilterType = filterType;
            m_ElementId = elementId;
        }

        // フィルタ
        public FILTER_TYPE FilterType { get { return m_FilterType; } }

        // idですらない
        public int ElementId { get { return m_ElementId; } }

        // UI操作するもの
        public ADeckFilterToggleObject ToggleObj { get; protected set; }

        // UIの操作するオブジェクトの登録
        public void AddToggleObj(ADeckFilterToggleObject toggleObj)
        {
            // Only one toggle is kept, so a second call replaces the first.
            ToggleObj = toggleObj;
        }
    }


    // 同期対象のグループ
    [Serializable]
    public class FilterSyncGroup
    {
        [SerializeField]
        protected List<FilterSyncData> m_List = null;

        public FilterSyncGroup()
        {
            // Starts with an empty group. The other constructor keeps the caller's list itself, so
            // the caller's later changes show up here.
            m_List = new List<FilterSyncData>();
        }

        public FilterSyncGroup(List<FilterSyncData> list)
        {
            m_List = list;
        }

        // 同期グループの情報
        public List<FilterSyncData> List { get { return m_List; } }

        // 同期が必要なのかどうか
        public bool IsNeedSync(FILTER_TYPE filterType, int id)
        {
            // True when any entry has both this filter type and this id. It is false for an empty
            // list.
            return List.Where(data => data.FilterType == filterType).Where(data => data.ElementId == id).Any();
        }

        // 同期処理
        public void Sync(FilterSyncData source, bool isOn)
        {
            // Sets every entry except the one that matches source on both type and id, including
            // entries of other filter types. For example, a group of (A,1), (B,1) and (A,2) synced
            // from (A,1) sets (B,1) and (A,2). Each of those needs a toggle registered through
            // AddToggleObj first.
            List.Where(data => data.FilterType != source.FilterType || data.ElementId != source.ElementId).ToList().ForEach(data =>
            {
                Debug.Log(string.Format("[{0}/{1}] called from [{2}/{3}] to sync", data.FilterType, data.ElementId, source.FilterType, source.ElementId));
                data.ToggleObj.Toggle.Set(isOn, true);
            });
        }

        public FilterSyncData GetSyncData(FILTER_TYPE filterType, int id)
        {
            // Returns the first matching entry, or null when none matches.
            return List.Where(data => data.FilterType == filterType).Where(data => data.ElementId == id).FirstOrDefault();
        }
    }

    public class FuncParam
    {
        public FuncParam(SIMPLE_SORT_COMMAND_ALL command, bool isAscending)
        {
            // Both lists start empty, and SetParam replaces them as a whole instead of adding to
            // them.
            Funcs = new List<Func<PosessionCardInfo, PosessionCardInfo, int>>();
            // 逆順のソートを適用する場合の情報
            DescendingSortFuncs = new List<SIMPLE_SORT_COMMAND_ALL>();
            Command = command;
            IsAscending = isAscending;
        }
        public List<Func<PosessionCardInfo, PosessionCardInfo, int>> Funcs { get; private set; }
        public SIMPLE_SORT_COMMAND_ALL Command { get; private set; }
        public List<SIMPLE_SORT_COMMAND_ALL> DescendingSortFuncs { get; private set; }
        public bool IsAscending { get; private set; }

        public void SetParam(List<Func<PosessionCardInfo, PosessionCardInfo, int>> funcs, List<SIMPLE_SORT_COMMAND_ALL> ascendReverseFuncs)
        {
            Funcs = funcs;
            // Both lists are stored as given, without copying.
            DescendingSortFuncs = ascendReverseFuncs;
        }
    }

    // ソートする情報を格納する情報にします
    // 必ずしもアセットに記述するするわけではないので、フィルタとちょっと違う
    public class SortFuncInfo
    {
        public SortFuncInfo()
        {
            FuncParams = new List<FuncParam>();
        }

        private List<FuncParam> FuncParams { get; set; }

        // 情報を拡張させる
        public void CreateFuncParam(SIMPLE_SORT_COMMAND_ALL command, bool isAscneding)
        {
            // A second call for the same command and direction is ignored, so each pair has at
            // most one entry. Ascending and descending order of one command make two separate
            // entries.
            if (!IsContain(command, isAscneding))
            {
                FuncParam param = new FuncParam(command, isAscneding);
                FuncParams.Add(param);
            }
        }

        public FuncParam GetParam(SIMPLE_SORT_COMMAND_ALL command, bool isAscneding)
        {
            // Returns null when CreateFuncParam was never called for this pair.
            return FuncParams.Where(param => param.Command == command && param.IsAscending == isAscneding).FirstOrDefault();
        }


        // FuncParamが含まれているかどうか
        public bool IsContain(SIMPLE_SORT_COMMAND_ALL command, bool isAscneding)
        {
            return FuncParams.Where(param => param.Command == command && param.IsAscending == isAscneding).Any();
        }
    }
}
