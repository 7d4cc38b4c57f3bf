/*
 * Builds the month picker for age verification. Start fills twelve two-digit month strings, then a
 * coroutine waits one frame, clears the scroll content and registers OnActionUpdateItem with a
 * looping item controller, which calls it to label each recycled row. Row numbers from the scroll,
 * which may be negative or past twelve, are wrapped into 0..11 by CalcIndex, so the same twelve
 * entries repeat. GetCenterString turns the scroll offset back into a row and returns the raw
 * month string for the dialog to join with the year.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Shop
{
	/// <summary>
	/// 年齢認証月リスト制御処理
	/// 年齢認証月の12項目を上下に高速スクロールすることにより、
	/// 24項目あるように見せかけるリストの処理
	/// </summary>
	public class AgeMonthList : MonoBehaviour
	{
		/// <summary>
		/// 年齢認証月リストアイテムのプレハブ
		/// </summary>
		[Tooltip("年齢認証月リストアイテムのプレハブ")]
		[SerializeField]
		private GameObject m_monthListItemPrefab;

		/// <summary>
		/// ビューポートのコンテンツオブジェクト
		/// </summary>
		[Tooltip("ビューポートのコンテンツオブジェクト")]
		[SerializeField]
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
		private UtilItemControllerInfinite m_ageMonthItemController;

		/// <summary>
		/// 年齢認証月
		/// </summary>
		private string[] m_monthList;

		/// <summary>
		/// アイテムを真ん中に表示するためのオフセット
		/// </summary>
		[Tooltip("アイテムを真ん中に表示するためのオフセット")]
		[SerializeField]
		private int m_itemCenterOffset = 1;

		/// <summary>
		/// 一年の月数
		/// </summary>
		private int m_OneYearLength = 12;

		/// <summary>
		/// 開始処理
		/// </summary>
		private void Start()
		{
			// Allocated only once; the loop then writes "01" through "12" at indices 0 through 11.
			if (m_monthList == null) { m_monthList = new string[m_OneYearLength]; }
			for (int i = 1; i <= m_OneYearLength; i++)
			{
				string str = string.Format("{0:D2}", i);
				m_monthList[i - 1] = str;
			}
			StartCoroutine(Initialize());
		}

		/// <summary>
		/// 初期化
		/// </summary>
		private IEnumerator Initialize()
		{
			// メニュー初期化が終わるまで処理を止める
			yield return null;
			Reset();
			// アイテム動的アップデートのアクション登録
			m_ageMonthItemController.OnActionUpdateItem = OnActionUpdateItem;
			// The same center offset is added again in GetCenterString, so the row read back lines
			// up with the row passed here.
			m_infiniteScroll.Setup(true, 2, false, m_itemCenterOffset);
		}

		private void SetItem(string i_str)
		{
			AgeListItem item = UnityEx.SafeGetComponent<AgeListItem>(UnityEx.CreateAddChild(m_viewportContens, m_monthListItemPrefab, true));
			item.Initialize(i_str);
		}

		/// <summary>
		/// 再生成を行う前に、すでにリストに表示されているアイテムを削除しておきます
		/// </summary>
		private void Reset()
		{
			foreach (Transform valcild_trans in m_viewportContens.transform)
			{
				// Unity destroys these objects at the end of the frame, so the loop does not
				// change the child list it is walking.
				Object.Destroy(valcild_trans.gameObject);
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
			int listLength = m_monthList.Length;

			// 必要な要素を取り出して更新
			AgeListItem item = i_obj.GetComponentInChildren<AgeListItem>();

			// indexの値によって、m_monthList配列の値を取り出すために使用するインデックスを求める
			int indexNo = CalcIndex(i_itemCount, listLength);

			// The stored strings are parsed back to numbers so the display format can wrap its own
			// text around the month.
			int month = int.Parse(m_monthList[indexNo]);

			// 月を取り出し更新
			item.Initialize(string.Format(ShopDefine.TEXT_AGE_AUTH_MONTH, month));

			string str = string.Format("{0}:{1}:{2}", i_obj.name, indexNo, m_monthList[indexNo]);
			Debug.Log(str);
		}

		/// <summary>
		/// 項目数に収まるように位置を調整
		/// </summary>
		/// <param name="i_no"></param>
		/// <param name="i_ltemNum"></param>
		private int CalcIndex(int i_no, int i_ltemNum)
		{
			// Wraps any row number into 0..i_ltemNum-1: with 12 items, -1 % 12 is -1 in C#, plus
			// 12 gives 11; -12 gives 0 and stays 0; 25 gives 1.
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
			// Example: offset divided by item height is 2.3, plus 0.4 is 2.7, rounded to 3; adding
			// the offset of 1 gives index 4, which is "05".
			int l_indexNo = CalcIndex(pos + m_itemCenterOffset, m_OneYearLength);
			return m_monthList[l_indexNo];
		}
	}
}
