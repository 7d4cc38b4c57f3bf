/*
 * Withdraws one unit from the sending player's field on request. Entry looks the unit up by index.
 * A missing unit ends the task with a NonUnit error, and a Virus-category card ends it with a
 * Parameter error. Exec breaks the unit, refreshes hand and unit state, and queues an evacuation
 * action that carries the hand and cemetery. Leave queues a return-to-battle-main task behind this
 * one.
 */
namespace Battle.Server
{
    /// <summary>
    /// ユニット撤退.
    /// </summary>
    public class ServerTaskUnitEvacuation : ServerTaskBase
    {
        /// <summary>
        /// プレイヤー情報.
        /// </summary>
        private ServerPlayerInfo m_PlayerInfo;
        /// <summary>
        /// ユニットIndex.
        /// </summary>
        private int m_UnitIndex;
        /// <summary>
        /// Set in Entry and used only for the checks there; Exec looks the unit up again by index.
        /// </summary>
        private ServerUnitInfo m_UnitInfo;

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="sendPlayer">アクションを送ってきたプレイヤー</param>
        /// <param name="unitIndex">破棄するユニットのIndex</param>
        public ServerTaskUnitEvacuation(int sendPlayer, int unitIndex)
        {
            m_PlayerId = sendPlayer;
            m_UnitIndex = unitIndex;
        }

        /// <summary>
        /// 準備処理.
        /// </summary>
        protected override bool Entry()
        {
            m_PlayerInfo = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
            m_UnitInfo = m_PlayerInfo.FieldInfo.GetUnit(m_UnitIndex);

            if (m_UnitInfo == null)
            {
                UnityEngine.Debug.Log("該当ユニットがいない:" + m_UnitIndex);
                BattleServer.Instance.ActionManagerServer.AddError(ActionInfoError.EErrorType.NonUnit, this);
                // The task is switched to End before returning, and the error is queued with this
                // task.
                TaskStateChange(TaskState.End);
                return (true);
            }

            if (m_UnitInfo.CardInfo.BaseCardInfo.Category == Alralin.Modules.StaticData.Types.CardCategory.Virus)
            {
                UnityEngine.Debug.Log("ウィルスは撤退出来ない:UnitIndex " + m_UnitIndex);
                TaskStateChange(TaskState.End);
                BattleServer.Instance.ActionManagerServer.AddError(ActionInfoError.EErrorType.Parameter, this);
                return (true);
            }
            return (true);
        }

        /// <summary>
        /// アクション実行.
        /// </summary>
        protected override bool Exec()
        {
            // The unit is looked up again here, so a unit that is gone after Entry's checks would
            // make the log line below throw.
            ServerUnitInfo unit = m_PlayerInfo.FieldInfo.GetUnit(m_UnitIndex);
            Battle.Dbg.BattleDebug.Instance.AddLog("ユニット撤退:Player " + m_PlayerId + " : " + unit.CardInfo.BaseCardInfo.Name);

            // UnitBreak is passed false; the evacuation action is built afterwards from the
            // resulting hand and cemetery state.
            m_PlayerInfo.UnitBreak(m_UnitIndex, false);
            m_PlayerInfo.HandsAndUnitsStateUpdate();

            BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoUnitEvacuation(m_PlayerId, m_UnitIndex, m_PlayerInfo.HandInfo, m_PlayerInfo.CemeteryInfo));
            return (true);
        }

        /// <summary>
        /// 終了処理.
        /// </summary>
        protected override bool Leave()
        {
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind(this, new ServerTaskToBattleMain());
            return (true);
        }
    }
}
