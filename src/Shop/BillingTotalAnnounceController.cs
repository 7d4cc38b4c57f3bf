/*
 * Checks whether a purchase would push this month's spending past an age-based monthly limit,
 * showing a close-only dialog if it would. Start fills a table of age thresholds in ascending
 * order; CheckOverBillingTotal computes the user's age from the stored birth date, picks the limit
 * and compares it with recorded spending plus the price.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Shop
{
	public class BillingTotalAnnounceController : MonoBehaviour
    {
		class CreditData
		{
			public int age;
			public int usedLimitMoney;
			public CreditData(int i_age, int i_usedLimitMoney)
			{
				age = i_age;
				usedLimitMoney = i_usedLimitMoney;
			}
		}

		List<CreditData> m_creditDataList = new List<CreditData>();

		static readonly string TEXT_DIALOG_BILLING_TOTAL_OVER_TITLE = "限度額オーバー";
		static readonly string TEXT_DIALOG_BILLING_TOTAL_OVER_TEXT = "ひと月の限度額を超えています。";

		// Use this for initialization
		void Start()
		{
			m_creditDataList.Clear();
			m_creditDataList.Add(new CreditData(13, 5000));
			m_creditDataList.Add(new CreditData(20, 20000));
		}

		/// <summary>
		/// 今月の課金総額が規定値をオーバーしていないかどうかを調べる
		/// </summary>
		/// <param name="i_productPrice">今回購入額</param>
		/// <returns>オーバーしている場合はtrueを返す</returns>
		public bool CheckOverBillingTotal(int i_productPrice)
		{
			// 生年月日取得
			System.DateTime birthday = Alralin.Modules.Managers.UserDataManager.Instance.User.DateOfBirth; 
			System.DateTime dt = System.DateTime.Now;

			// 年齢取得計算
			int preAge = (dt.Year - birthday.Year);
			// Year and month only: born in month 10, checked in month 3 with a year difference of
			// 14, month is -7, so age is 13.
			int month = dt.Month -birthday.Month;
			if (month < 0)
			{
				preAge--;
				month = 12 + month;
			}

			// 現在のクレジット累計額の上限値を取得
			int usedLimitMoney = -1;
			// First threshold above the age wins: under 13 gets 5000, 13 to 19 gets 20000, 20 or
			// older keeps -1, meaning no limit.
			foreach (var item in m_creditDataList)
			{
				if(item.age > preAge)
				{
					usedLimitMoney = item.usedLimitMoney;
					break;
				}
				else if( item.age == preAge )
				{
					if (month < 0)
					{
						usedLimitMoney = item.usedLimitMoney;
						break;
					}
				}
			}

			bool isOver = false;
			if (usedLimitMoney > 0)
			{
				int totalSpent = Alralin.Modules.Managers.UserDataManager.Instance.User.ShopMonthSpent + i_productPrice;
				Debug.Log("CheckOverBillingTotal totalSpent:"+ totalSpent);
				// Reaching the limit exactly is allowed: with limit 5000, 4000 spent plus 1500
				// gives 5500, which is over.
				if (usedLimitMoney < totalSpent)
                {
                    isOver = true;
                    var dialog = General.CommonDialogManager.Instance.DialogOK;
                    dialog.SetInfo(TEXT_DIALOG_BILLING_TOTAL_OVER_TITLE, TEXT_DIALOG_BILLING_TOTAL_OVER_TEXT);
                    dialog.SetAction(null, null);
                    dialog.Open(General.CommonDialogOK.ButtonType.CLOSE);
                }
 			}
			return isOver;
		}
	}
}
