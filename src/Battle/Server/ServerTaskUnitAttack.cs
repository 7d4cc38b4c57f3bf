/*
 * Declares one unit's attack. The unit is looked up by index when the task is built, then tracked
 * by its card handle, so later field changes cannot point the task at a different unit. Entry ends
 * the task early if the unit is gone or cannot attack. Exec uses up the unit's attack, and Leave
 * queues the attack-decision ability task right behind this one.
 */
namespace Battle.Server
{
    public class ServerTaskUnitAttack : ServerTaskBase
    {
        private CardHandle m_UnitHandle;

        // member
        private ServerBattleInfo m_Battle;

        private ServerPlayerInfo m_Player;
        private ServerUnitInfo m_UnitInfo;

        public ServerTaskUnitAttack(int sendPlayer, int unitIndex)
        {
            ServerUnitInfo unitInfo = BattleServer.Instance.BattleInfo.PlayerInfo(sendPlayer).FieldInfo.GetUnit(unitIndex);
            m_PlayerId = sendPlayer;
            // A unit missing at construction is stored as CardHandle.None, so Entry's handle
            // lookup finds nothing and ends the task.
            m_UnitHandle = (unitInfo != null) ? (unitInfo.CardHandle) : (CardHandle.None);
        }

        protected override bool Entry()
        {
            m_Battle = BattleServer.Instance.BattleInfo;
            m_Player = m_Battle.PlayerInfo(m_PlayerId);
            m_UnitInfo = m_Player.FieldInfo.GetUnit(m_UnitHandle);
            if (m_UnitInfo == null)
            {
                UnityEngine.Debug.Log("該当ユニットがいない:" + m_UnitHandle);
                // Entry still returns true after this. Ending the task is left to the
                // TaskStateChange call.
                TaskStateChange(TaskState.End);
            }
            else if (m_UnitInfo.IsAttack == false)
            {
                UnityEngine.Debug.Log("何らかの理由で攻撃できない:" + m_UnitHandle);
                TaskStateChange(TaskState.End);
            }
            return true;
        }

        protected override bool Exec()
        {
            SingletonMonoBehaviour<Battle.Dbg.BattleDebug>.Instance.AddLog
                ("ユニット攻撃宣言:Player " + m_PlayerId + " / Unit " + m_UnitInfo.CardInfo.BaseCardInfo.Name);
            if (m_Player.Index == BattleServer.Instance.BattleInfo.MyPlayer.Index)
            {
                // The one-turn attack mission is counted only when the attacker belongs to
                // MyPlayer.
                BattleServer.Instance.Mission.OneTurnUnitAttack();
            }
            // Clearing IsAttack uses up the attack. A second attack task for this unit would then
            // be ended by Entry's IsAttack check.
            m_UnitInfo.SetIsAttack(false);
            
            return true;
        }

        protected override bool Leave()
        {
            // The attack-decision task is handed the handle, not the unit object, so it can look
            // the unit up again itself.
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(this, new ServerTaskAbilityAttackDecide(m_PlayerId, m_UnitHandle));
            return true;
        }
    }
}
