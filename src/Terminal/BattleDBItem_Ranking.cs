/*
 * Fills one ranking row with a title, a rank and points, or shows the rank-out text instead.
 * SetInfo decides which case applies, switches the label objects on or off to match and then calls
 * the three setters. The date label is optional: each use of it checks for null.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Terminal
{
	public class BattleDBItem_Ranking : MonoBehaviour
	{
		[Tooltip("日付")]
		[SerializeField]
		private Text m_Days;

		[Tooltip("順位")]
		[SerializeField]
		private Text m_Order;

		[SerializeField]
		[Tooltip("「位」")]
		private Text m_OrderText;

		[Tooltip("ポイント")]
		[SerializeField]
		private Text m_Point;

		[Tooltip("「AP」「勝」")]
		[SerializeField]
		private Text m_PointText;

		public void SetInfo(string i_Title, int i_Order, int i_Point)
		{
			// Only this path hides the labels; the in-rank path below shows them again, so a
			// reused row does not keep them hidden after showing rank-out.
			if (i_Order == 0 || i_Order > TerminalDefine.RANKING_BOARDER || i_Point == 0)
			{
				if (this.m_Days != null)
				{
					this.m_Days.gameObject.SetActive(false);
				}
				// A rank of 0, a rank past RANKING_BOARDER or zero points all give the rank-out
				// state. For example, rank 3 with 0 points still shows rank-out.
				this.m_Order.text = TerminalDefine.TEXT_RANK_OUT;
				this.m_OrderText.gameObject.SetActive(false);
				this.m_Point.gameObject.SetActive(false);
				this.m_PointText.gameObject.SetActive(false);
			}
			else
			{
				if (this.m_Days != null)
				{
					this.m_Days.gameObject.SetActive(true);
				}
				this.m_OrderText.gameObject.SetActive(true);
				this.m_Point.gameObject.SetActive(true);
				this.m_PointText.gameObject.SetActive(true);
				// These calls run after the labels are re-enabled. By this point the rank is
				// within the border, so SetOrder takes its formatting branch.
				this.SetDays(i_Title);
				this.SetOrder(i_Order);
				this.SetPoint(i_Point);
			}
		}

		public void SetDays(string i_Days)
		{
			if (this.m_Days == null)
			{
				return;
			}
			this.m_Days.text = i_Days;
		}

		public void SetOrder(int i_Order)
		{
			// Only the upper bound is checked here. When this is called directly, a rank of 0 is
			// formatted like any other number.
			if (i_Order > TerminalDefine.RANKING_BOARDER)
			{
				this.m_Order.text = TerminalDefine.TEXT_RANK_OUT;
				this.m_OrderText.gameObject.SetActive(false);
			}
			else
			{
				string text = TerminalUtility.ValueToCommaString(i_Order);
				this.m_Order.text = text;
			}
		}

		public void SetPoint(int i_Point)
		{
			string text = TerminalUtility.ValueToCommaString(i_Point);
			this.m_Point.text = text;
		}
	}
}
