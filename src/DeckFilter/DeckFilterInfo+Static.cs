/*
 * Turns filter types and element numbers into display labels, and answers whether a filter value
 * starts enabled or is currently on, reading state from the DeckFilterInfo singleton. Names for
 * Category, Color, Rarity, Race and Version come from ElementNames, so LoadDataList must have run
 * first.
 */
using System.Linq;
using System;
using DeckEdit;

namespace DeckFilter
{
    // フィルタで使う情報のStaticフィールド集
    public static class DeckFilterDefine
    {
        /// <summary>
        /// Element number meaning every element of a type; GetFilterElementName checks it before
        /// looking at the type.
        /// </summary>
        public static readonly int ELEMENT_ID_ALL = -1;      // Allの数値
    }

    // フィルタの静的メソッド集
    public static class DeckFilterHelper
    {
        public static readonly string PATH_FILTER_DATALIST = "Texts/DeckEdit/FilterDataList";

        // elementIdから要素名を返します
        public static string GetFilterElementName(FILTER_TYPE filterType, int elementNo)
        {
            if (elementNo == DeckFilterDefine.ELEMENT_ID_ALL)
            {
                return "ALL";
            }

            // Only Gold uses this table, indexed by element number 0 to 2.
            string[] str = { "ALL", "済", "未済" };

            if (filterType == FILTER_TYPE.Cost)
            {
                return elementNo.ToString();
            }
            else if (filterType == FILTER_TYPE.DOB)
            {
                return elementNo.ToString();
            }
            else if (filterType == FILTER_TYPE.Category)
            {
                return GetFilterName(filterType, elementNo);
            }
            else if (filterType == FILTER_TYPE.Color)
            {
                return GetFilterName(filterType, elementNo);
            }
            else if (filterType == FILTER_TYPE.Rarity)
            {
                return GetFilterName(filterType, elementNo);
            }
            else if (filterType == FILTER_TYPE.Gold)
            {
                return str[elementNo];
            }
            else if (filterType == FILTER_TYPE.Race)
            {
                return GetFilterName(filterType, elementNo);
            }
            else if (filterType == FILTER_TYPE.Version)
            {
                return GetFilterName(filterType, elementNo);
            }
            else if (filterType == FILTER_TYPE.Foil)
            {
                // Foil, IsHave and Favorite are two-way options: 1 picks the first label and any
                // other number the second.
                return elementNo == 1 ? "ノーマル" : "フォイル";
            }
            else if (filterType == FILTER_TYPE.IsHave)
            {
                return elementNo == 1 ? "所持カード" : "未所持カード";
            }
            else if (filterType == FILTER_TYPE.Favorite)
            {
                return elementNo == 1 ? "お気に入りのみ" : string.Empty;
            }
            // Any type not handled above yields null.
            return null;
        }

        // option系のフィルターかどうか
        public static bool IsDefaultEnableFilter(FILTER_TYPE filterType, int filterNo)
        {
            // Non-option types always count as enabled by default. With no option list set yet,
            // Foil is on for every number, IsHave only for numbers other than 2, and Favorite
            // never; once SetFilterInOption has run, a number is on only if its type's list holds
            // it.
            if (filterType == FILTER_TYPE.Foil || filterType == FILTER_TYPE.IsHave || filterType == FILTER_TYPE.Favorite)
            {
                // デフォルトだと何も登録されてない状態
                if (DeckFilterInfo.Instance.OptionFilters == null)
                {
                    return (filterType != FILTER_TYPE.IsHave || filterNo != 2) && (filterType != FILTER_TYPE.Favorite);
                }

                return DeckFilterInfo.Instance.OptionFilters.Where(dic => dic.Key == filterType).Any(dic => dic.Value.Where(no => no == filterNo).Any());
            }

            return true;
        }

        // トグルを有効にするかどうか
        public static bool IsToggleOn(FILTER_TYPE filterType, int elementId)
        {
            // True only when Filters has a list for the type that contains elementId.
            return DeckFilterInfo.Instance.Filters.Where(dic => dic.Key == filterType).Any(dic => dic.Value.Where(id => id == elementId).Any());
        }


        // フィルタ名を取ってくる
        private static string GetFilterName(FILTER_TYPE type, int elementNo)
        {
            // elementIdから要素名に変換する
            var names = DeckFilterInfo.Instance.ElementNames.Where(element => element.FilterType == type).FirstOrDefault();
            // Uses the first name set for the type; returns null when none exists or elementNo is
            // past its end.
            if (names != null)
            {
                if (elementNo < names.Elements.Count)
                {
                    return names.Elements[elementNo];
                }
            }
            return null;
        }
    }
}
