/*
 * Applies a CP change for one player. Entry resolves the player, and in a single call Exec plays a
 * gain or decrease sound, sets max CP and then CP, and refreshes the hand and trigger zone from
 * the server info.
 */
using Battle.Server;
using UnityEngine;

namespace Battle
{
    public class BattleActionCpChange : BaseBattleAction
    {
        private ActionInfoCpChange m_Info;
        private PlayerController m_Player;

        public BattleActionCpChange(ActionInfoCpChange info)
        {
            m_Info = info;
        }

        protected override bool Entry()
        {
            OperationControllerBase.Instance.Lock();

            var isSelf = BattleContext.Instance.PlayerSelf.PlayerInfo.Index == m_Info.PlayerIndex;
            m_Player = BattleContext.Instance.GetPlayer(isSelf);

            return true;
        }

        protected override bool Exec()
        {
            // アビリティ + LocalPvP チャージステップ + コイン分だけ増やすアドバンテージ等に対応
            if (m_Info.AfterCP != m_Info.BeforeCP)
            {
                // Reached only when CP actually changes, e.g. 3 to 5 plays the gain cue, 5 to 3
                // the decrease cue, and 4 to 4 plays none.
                if (m_Info.AfterCP > m_Info.BeforeCP)
                {
                    BattleSEManager.Instance.PlayIfStop(BattleSEManager.CueId.kCPGain);
                }
                else
                {
                    BattleSEManager.Instance.PlayIfStop(BattleSEManager.CueId.kCPDecrease);
                }
            }

            m_Player.OnMaxCpChange(m_Info.AfterMaxCP);
            m_Player.OnCpChange(m_Info.AfterCP);

            // 手札とゾーンの情報更新
            m_Player.Hands.ParameterUpdate(m_Info.HandInfo);
            m_Player.TriggerZone.ParameterUpdate(m_Info.TriggerZoneInfo);

            return true;
        }

        protected override bool Leave()
        {
            return true;
        }
    }
}
