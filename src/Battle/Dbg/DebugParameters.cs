/*
 * Debug overlay that, every frame, copies each player's joker gauge power and joker level into
 * four child Text labels. The labels are looked up once in Awake by child name.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle.Dbg
{
	public class DebugParameters : MonoBehaviour
	{
		private static readonly string ObjPath_JokerGaugeSelf	 = "JokerGaugeSelf";
		private static readonly string ObjPath_JokerGaugeOpponent = "JokerGaugeOpponent";
		private static readonly string ObjPath_JokerLvSelf		 = "JokerLvSelf";
		private static readonly string ObjPath_JokerLvOpponent	 = "JokerLvOpponent";

		private Text m_JokerGaugeSelf;
		private Text m_JokerGaugeOpponent;
		private Text m_JokerLvSelf;
		private Text m_JokerLvOpponent;

		private void Awake()
		{
			// Each named child must exist and carry a Text component; otherwise Awake throws and
			// the labels stay unset.
			m_JokerGaugeSelf     = transform.FindChild( ObjPath_JokerGaugeSelf ).GetComponent<Text>();
			m_JokerGaugeOpponent = transform.FindChild( ObjPath_JokerGaugeOpponent ).GetComponent<Text>();
			m_JokerLvSelf        = transform.FindChild( ObjPath_JokerLvSelf ).GetComponent<Text>();
			m_JokerLvOpponent    = transform.FindChild( ObjPath_JokerLvOpponent ).GetComponent<Text>();
		}

		private void Update()
		{
			// A side with no PlayerInfo yet is skipped, so its labels keep their previous text.
			if ( BattleContext.Instance.PlayerSelf.PlayerInfo != null ) {
				// Concatenating with string.Empty turns the numeric value into text.
				m_JokerGaugeSelf.text = string.Empty + BattleContext.Instance.PlayerSelf.PlayerInfo.JokerInfo.JokerPower;
				m_JokerLvSelf.text    = string.Empty + BattleContext.Instance.PlayerSelf.PlayerInfo.JokerInfo.JokerLv;
			}

			if ( BattleContext.Instance.PlayerOpponent.PlayerInfo != null ) {
				m_JokerGaugeOpponent.text = string.Empty + BattleContext.Instance.PlayerOpponent.PlayerInfo.JokerInfo.JokerPower;
				m_JokerLvOpponent.text    = string.Empty + BattleContext.Instance.PlayerOpponent.PlayerInfo.JokerInfo.JokerLv;
			}
		}
	}
}
