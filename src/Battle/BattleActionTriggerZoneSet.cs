/*
 * Moves one card into a player's trigger zone and syncs that player's hand with the server's hand
 * info. The constructor resolves the player by comparing the info's player index with the local
 * player's index. In replay mode, when that player is the local one, Entry locks the hand in its
 * large form. Exec then waits for the hand window animation to finish before releasing the lock
 * and setting the card.
 */
using System.Linq;
using Battle.Server;

namespace Battle
{
    /// <summary>
    /// トリガーゾーンのカードを付与
    /// </summary>
    public class BattleActionTriggerZoneSet : BaseBattleAction
    {
        private ActionInfoTriggerZoneSet m_Info;
        private PlayerController m_Player;
        private SelfHandWindowSwitchController m_HandWindow;

        public BattleActionTriggerZoneSet(ActionInfoTriggerZoneSet info)
        {
            m_Info = info;
            bool isSelf = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.Index == m_Info.PlayerIndex;
            m_Player = SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer(isSelf);
        }

        protected override bool Entry()
        {
            m_HandWindow = BattleObjects.Get<SelfHandWindowSwitchController>(EObject.SelfHandWindowSwitchController);

            if(SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY 
                && m_Player.PlayerInfo.Index == SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.Index)
            {
                SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockLarge(true);
            }
            return true;
        }

        protected override bool Exec()
        {
            if (SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY
                && m_Player.PlayerInfo.Index == SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.Index)
            {
                // Returning false holds the action here until the window animation ends, so
                // nothing is moved before then.
                if(m_HandWindow.IsWindowAnimation())
                {
                    return false;
                }

                SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease();
            }


            // The card object is taken out of the current hand before the hand is refreshed from
            // HandInfo. If no hand card has that index, a new CardInfo is built from the server's
            // card data instead.
            CardInfo card = m_Player.Hands.ExtractCard(m_Info.Cardnfo.Index);
            if(card == null)
            {
                card = new CardInfo();
                card.Convert(m_Info.Cardnfo);
            }
            // トリガーゾーンの更新
            m_Player.SetTriggerCard(card);

            //SE
            SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play(BattleSEManager.CueId.kHandSetTriggerZone);

            // 手札の情報更新
            m_Player.Hands.ParameterUpdate(m_Info.HandInfo);

            return true;
        }

        protected override bool Leave()
        {
            return true;
        }
    }
}
