/*
 * Writes a battle count and a win count into their labels, each formatted with
 * TerminalUtility.ValueToCommaString.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Terminal
{
	public class BattleDBItem_Character : MonoBehaviour
	{
		[SerializeField]
		[Tooltip("対戦数")]
		private Text m_Count;

		[Tooltip("勝利数")]
		[SerializeField]
		private Text m_Wins;

		public void SetCount(int i_Count)
		{
			string text = TerminalUtility.ValueToCommaString(i_Count);
			this.m_Count.text = text;
		}

		public void SetWins(int i_Wins)
		{
			string text = TerminalUtility.ValueToCommaString(i_Wins);
			this.m_Wins.text = text;
		}
	}
}
