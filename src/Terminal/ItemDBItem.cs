/*
 * Fills one item statistics row with a title, a count (alone or as count over a base,
 * comma-formatted), a vertical offset for the count labels and a percentage. The percentage is
 * either given directly or computed from a count and a base.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Terminal
{
	public class ItemDBItem : MonoBehaviour
	{
		[Tooltip("項目名")]
		[SerializeField]
		private Text m_Title;

		[Tooltip("種類")]
		[SerializeField]
		private Text m_Count;

		[Tooltip("「種類」")]
		[SerializeField]
		private Text m_CountText;

		[Tooltip("パーセント")]
		[SerializeField]
		private Text m_Percent;

		public void SetTitle(string i_Title)
		{
			this.m_Title.text = i_Title;
		}

		public void SetCount(int i_Count)
		{
			string countText = TerminalUtility.ValueToCommaString(i_Count);
			this.m_Count.text = string.Format(TerminalDefine.COUNT_FORMAT_1, countText);
		}

		public void SetCount(int i_Count, int i_Base)
		{
			string countText = TerminalUtility.ValueToCommaString(i_Count);
			string baseText = TerminalUtility.ValueToCommaString(i_Base);
			this.m_Count.text = string.Format(TerminalDefine.COUNT_FORMAT_2, countText, baseText);
		}

		public void SetCountOffset(float i_x, float i_y)
		{
			this.m_Count.transform.SetLocalY(i_y);
			this.m_CountText.transform.SetLocalY(i_y);
		}

		public void SetPercent(int i_Count, int i_Base)
		{
			// A base of zero hides the percentage label instead of dividing by zero.
			if (i_Base == 0)
			{
				this.m_Percent.gameObject.SetActive(false);
				return;
			}
			// Only an exact match shows 100 and only zero shows 0, because every other ratio is
			// rounded up and capped below.
			if (i_Count == i_Base)
			{
				this.m_Percent.text = string.Format(TerminalDefine.PERCENT_FORMAT, 100);
				return;
			}
			if (i_Count == 0)
			{
				this.m_Percent.text = string.Format(TerminalDefine.PERCENT_FORMAT, 0);
				return;
			}
			// Rounding up means any nonzero partial count shows at least 1 percent. For example, 1
			// of 3 gives 33.3, which becomes 34. At 299 of 300 the value rounds up to 100, and the
			// cap then shows 99, so a set that is not complete never reads 100.
			int percent = (int)(Math.Ceiling((double)i_Count * 100.0 / (double)i_Base) + double.Epsilon);
			this.m_Percent.text = string.Format(TerminalDefine.PERCENT_FORMAT, (percent < 100) ? percent : 99);
		}

		public void SetPercent(int i_Percent)
		{
			this.m_Percent.text = string.Format(TerminalDefine.PERCENT_FORMAT, i_Percent);
		}
	}
}
