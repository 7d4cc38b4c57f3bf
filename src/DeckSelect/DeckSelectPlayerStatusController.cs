/*
 * Sets up the header once in Start from GameDataManager's BattleMode. RANK and EVENT keep the
 * header shown with the short tab, each hiding the other mode's title; any other mode hides
 * m_Parent and switches to the long tab.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using Alralin.Modules.Managers;

namespace DeckSelect
{
    /// <summary>
    /// Shows the status header for each mode: the rank icon for rank battles, the event counter for
    /// events, and nothing for the others.
    /// </summary>
    public class DeckSelectPlayerStatusController : MonoBehaviour
    {
        [Tooltip("親オブジェクト")]
        [SerializeField]
        GameObject m_Parent;
        [Tooltip("ランク戦タイトル")]
        [SerializeField]
        GameObject m_TitleRank;
        [SerializeField]
        [Tooltip("イベント戦タイトル")]
        GameObject m_TitleEvent;
        [Tooltip("★の数")]
        [SerializeField]
        General.SimpleNumberViewer m_Num;
        [SerializeField]
        [Tooltip("エージェントランクアイコン")]
        GameObject m_RankArea;
        [Tooltip("表示あり時の枠")]
        [SerializeField]
        GameObject m_TabShort;
        [SerializeField]
        [Tooltip("表示なし時の枠")]
        GameObject m_TabLong;


        void Start()
        {
            if (SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.RANK)
            {
                m_TitleEvent.SetActive(false);
                // In rank mode the star counter is hidden, and RankPrefabManger fills m_RankArea
                // from the current user's Rank.
                m_Num.gameObject.SetActive(false);
                General.RankPrefabManger.SetRank(
                  m_RankArea,
                    UserDataManager.Instance.User.Rank);

                m_TabShort.SetActive(true);
                m_TabLong.SetActive(false);
            }
            else if (SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode == General.GameDataManager.eBattleMode.EVENT)
            {
                m_TitleRank.SetActive(false);
                // In event mode the rank icon area is left as it is, and the star counter is
                // always set to 0 here; nothing in this class changes it later.
                m_Num.OnValueChange(0);

                m_TabShort.SetActive(true);
                m_TabLong.SetActive(false);
            }
            else
            {
                // The whole header is hidden. The two tabs are still switched on their own, so the
                // long tab is what shows for these modes.
                m_Parent.SetActive(false);

                m_TabShort.SetActive(false);
                m_TabLong.SetActive(true);
            }
        }
    }
}
