/*
 * Builds the year picker for age verification as a bounded list. Start works out a span of years
 * ending at the current year, pads it with empty cells at both ends plus one extra slot, and
 * stores four-digit strings in m_yearList. After a one-frame wait, Initialize clears the content,
 * tells the item controller how many items exist, registers OnActionUpdateItem to label rows and
 * sets up the scroll with a step count derived from the list length. GetCenterString maps the
 * scroll offset to an index the same way as the month list and returns the raw year string.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Shop
{

	/// <summary>
	/// 年齢認証年リスト制御処理
	/// </summary>
	public class AgeYearList : MonoBehaviour
	{
		/// <summary>
		/// 年齢認証リストアイテムのプレハブ
		/// </summary>
		[Tooltip("年齢認証月リストアイテムのプレハブ")]
		[SerializeField]
		private GameObject m_yearListItemPrefab;

		/// <summary>
		/// ビューポートのコンテンツオブジェクト
		/// </summary>
		[SerializeField]
		[Tooltip("ビューポートのコンテンツオブジェクト")]
		private GameObject m_viewportContens;

		/// <summary>
		/// 再利用スクロール
		/// </summary>
		[Tooltip("再利用スクロール")]
		[SerializeField]
		private UtilInfiniteScroll m_infiniteScroll;

		/// <summary>
		/// アイテム制御
		/// </summary>
		[Tooltip("アイテム制御")]
		[SerializeField]
		private UtilItemControllerLimited m_ageYearItemController;

		/// <summary>
		/// 年齢認証年
		/// </summary>
		private string[] m_yearList;

		/// <summary>
		/// 年開始位置(年単位)
		/// </summary>
		[Tooltip("年開始位置(年単位)")]
		[SerializeField]
		private int m_baseYear = 1900;

		/// <summary>
		/// 年範囲(年単位)
		/// </summary>
		[Tooltip("年範囲(年単位)")]
		[SerializeField]
		private int m_rangeYear = 120;

		/// <summary>
		/// アイテムを真ん中に表示するためのオフセット(上部)
		/// </summary>
		[Tooltip("アイテムを真ん中に表示するためのオフセット(上部)")]
		[SerializeField]
		private int m_itemCenterOffsetHead = 1;

		/// <summary>
		/// アイテムを真ん中に表示するためのオフセット(下部)
		/// </summary>
		[Tooltip("アイテムを真ん中に表示するためのオフセット(下部)")]
		[SerializeField]
		private int m_itemCenterOffsetTail = 1;

		/// <summary>
		/// リストを真ん中に表示するためのオフセット
		/// </summary>
		private int m_yearOffset = 1;

		/// <summary>
		/// スクロールViewに表示する年数
		/// </summary>
		private int m_yearPosition = 20;

		/// <summary>
		/// 開始処理
		/// </summary>
		private void Start()
		{
			// The current year comes from the device clock, so the last selectable year follows
			// it.
			int l_now_year = DateTime.Now.Year;
			int l_base_year = m_baseYear;

			// 年数を生年月日に従った値に合うように補正
			int l_difference_year = l_now_year - m_baseYear;
			// Unclamped, the span is the current year minus the base year; if it exceeds
			// m_rangeYear, the base moves forward by the excess, e.g. a difference of 130 with
			// range 120 moves the base up 10 years and the span becomes 120.
			int l_year = l_difference_year;
			// 年範囲に収まらないときはずらして範囲内に必ず収まるように補正
			// この処理の場合、年範囲より前の年は選択できないようにしている
			if (l_difference_year > m_rangeYear) { l_base_year += l_difference_year - m_rangeYear; l_year = m_rangeYear; }

			// Adds head padding, tail padding and the extra slot; with a span of 120 and all
			// offsets at 1 the array holds 123 entries.
			l_year += m_itemCenterOffsetHead + m_itemCenterOffsetTail + m_yearOffset;
			if (m_yearList == null) { m_yearList = new string[l_year]; }
			for (int i = 0; i < l_year; i++)
			{
				string l_str = string.Empty;
				// Only indices from the head offset up to length minus tail get a year: with 123
				// entries, indices 1..121 hold base+0..base+120, so the last real year is the
				// current one and indices 0 and 122 stay empty.
				if (i >= m_itemCenterOffsetHead && i < (l_year - m_itemCenterOffsetTail)) { l_str = string.Format("{0:D4}", (l_base_year + (i - m_itemCenterOffsetHead))); }
				m_yearList[i] = l_str;
			}
			StartCoroutine(Initialize());
		}

		private IEnumerator Initialize()
		{
			// メニュー初期化が終わるまで処理を止める
			yield return null;
			Reset();
			// The count includes the empty padding cells.
			m_ageYearItemController.ListItemMax = m_yearList.Length;
			// アイテム動的アップデートのアクション登録
			m_ageYearItemController.OnActionUpdateItem = OnActionUpdateItem;
			// List length minus the 20 visible years and the three padding slots; for 123 entries
			// this gives 100.
			int stepNum = m_yearList.Length - m_yearPosition - m_itemCenterOffsetHead - m_itemCenterOffsetTail - m_yearOffset;
			m_infiniteScroll.Setup(true, 2, true, stepNum);
        }

		private void SetItem(string i_str)
		{
            AgeListItem l_item = UnityEx.SafeGetComponent<AgeListItem>(UnityEx.CreateAddChild(m_viewportContens, m_yearListItemPrefab, true));
			l_item.Initialize(i_str);
		}

		/// <summary>
		/// 再生成を行う前に、すでにリストに表示されているアイテムを削除しておきます
		/// </summary>
		private void Reset()
		{
			foreach (Transform valcild_trans in m_viewportContens.transform)
			{
				Destroy(valcild_trans.gameObject);
			}
		}

		/// <summary>
		/// アイテム更新アクション
		/// </summary>
		/// <param name="i_itemCount"></param>
		/// <param name="i_obj"></param>
		private void OnActionUpdateItem(int i_itemCount, GameObject i_obj)
		{
			// 得たい値の数
			int l_list_length = m_yearList.Length;
            // 必要な要素を取り出して更新
            AgeListItem l_item = i_obj.GetComponentInChildren<AgeListItem>();
			// indexの値によって、m_yearList配列の値を取り出すために使用するインデックスを求める
			int l_index_no = CalcIndex(i_itemCount, l_list_length);
			// 頭と末にずらすために使用するメンバで比較し
			// 使用しない(対象にしない)ものの場合は、空文字を取り出す
			bool l_is_empty_cell = (l_index_no >= (l_list_length - m_itemCenterOffsetTail)) || (l_index_no < m_itemCenterOffsetHead);
			// -----------------------------------------------------------------
			// 年を取り出し更新
			string str = (l_is_empty_cell == true) ? string.Empty : string.Format(ShopDefine.TEXT_AGE_AUTH_YEAR, (m_yearList[l_index_no]));
			// Padding cells at either end get an empty label, which lets the first and last real
			// years sit in the middle row.
			l_item.Initialize(str);

			str = string.Format("{0}:{1}:{2}", i_obj.name, l_index_no, m_yearList[l_index_no]);
			Debug.Log(str);
		}

		/// <summary>
		/// 項目数に収まるように位置を調整
		/// </summary>
		/// <param name="i_no"></param>
		/// <param name="i_ltemNum"></param>
		private int CalcIndex(int i_no, int i_ltemNum)
		{
			// Same wrap as the month list: with 123 items, -1 gives 122 and 125 gives 2.
			int lResult = i_no;
			if (lResult < 0)// -の時
			{
				lResult = lResult % i_ltemNum;
				// 0以外なら足して-補正してあげる
				if (lResult != 0) { lResult = lResult + i_ltemNum; }
			}
			else if (lResult >= i_ltemNum)
			{
				lResult = lResult % i_ltemNum;
			}
			return lResult;
		}

		/// <summary>
		/// 選択されているリストアイテムを取得する
		/// </summary>
		/// <returns></returns>
		public string GetCenterString()
		{
			// 0スタート、小数点スタート
			float currPos = m_infiniteScroll.AnchoredPosition * -1;
			// +0.4するのは、小数点位置（下の方）にいかないように補正している
			int pos = (int)(System.Math.Round(currPos / m_infiniteScroll.ItemScale + 0.4f));
			// Adds the head offset; landing on a padding cell returns an empty string rather than
			// a year.
			int l_indexNo = CalcIndex(pos + m_itemCenterOffsetHead, m_yearList.Length);
			return m_yearList[l_indexNo];
		}
	}
}
