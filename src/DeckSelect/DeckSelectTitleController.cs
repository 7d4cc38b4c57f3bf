/*
 * Shows the title object for the current battle mode on the deck select screen, chosen from
 * GameDataManager's BattleMode when the component starts. Start first hides every assigned title
 * and then activates the one matching the mode. Fields left unassigned in the inspector are
 * skipped. A mode with no matching branch leaves every title hidden.
 */
using UnityEngine;
using General;

namespace DeckSelect
{
	public class DeckSelectTitleController : MonoBehaviour
	{
		[SerializeField, Tooltip("ランク戦タイトル")]
		GameObject m_TitleRank = null;
		[SerializeField, Tooltip("カジュアル戦タイトル")]
		GameObject m_TitleCasual = null;
		[SerializeField, Tooltip("CPU戦タイトル")]
		GameObject m_TitleCpu = null;
		[SerializeField, Tooltip("イベント戦タイトル")]
		GameObject m_TitleEvent = null;
		[SerializeField, Tooltip("フレンド戦タイトル")]
		GameObject m_TitleFriend = null;
		[SerializeField, Tooltip("ルーム戦タイトル")]
		GameObject m_TitleRoom = null;

		// Use this for initialization
		void Start()
		{
			// 各タイトル表示非表示切り替え
			if (m_TitleRank != null)
			{
				m_TitleRank.SetActive(false);
			}
			if (m_TitleCasual != null)
			{
				m_TitleCasual.SetActive(false);
			}
			if (m_TitleCpu != null)
			{
				m_TitleCpu.SetActive(false);
			}
			if (m_TitleEvent != null)
			{
				m_TitleEvent.SetActive(false);
			}
			if (m_TitleFriend != null)
			{
				m_TitleFriend.SetActive(false);
			}
			if (m_TitleRoom != null)
			{
				m_TitleRoom.SetActive(false);
			}


			// Hiding all titles first means the scene may leave several of them active in the
			// editor, and at most one is visible after Start.
			if (GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.RANK)
			{
				if (m_TitleRank != null)
				{
					m_TitleRank.SetActive(true);
				}
			}
			else if (GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.CASUAL)
			{
				if (m_TitleCasual != null)
				{
					m_TitleCasual.SetActive(true);
				}
			}
			else if (GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.CPU)
			{
				if (m_TitleCpu != null)
				{
					m_TitleCpu.SetActive(true);
				}
			}
			else if (GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.EVENT)
			{
				if (m_TitleEvent != null)
				{
					m_TitleEvent.SetActive(true);
				}
			}
			else if (GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.FRIEND)
			{
				if (m_TitleFriend != null)
				{
					m_TitleFriend.SetActive(true);
				}
			}
			else if (GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.ROOM)
			{
				if (m_TitleRoom != null)
				{
					m_TitleRoom.SetActive(true);
				}
			}
		}
	}
}
