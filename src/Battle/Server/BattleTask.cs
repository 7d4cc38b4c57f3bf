/*
 * Battle-server tasks that run through a fixed lifecycle of Entry, Exec, Leave and End, driven
 * from outside through OnEntry, OnExec and OnLeave, which call the abstract overrides. Most
 * concrete tasks do their work in Exec by building follow-up tasks and inserting them behind
 * themselves with BattleServer.Instance.TaskManager, often chained through a prevTask variable so
 * they run in the order written. All tasks share state through the BattleServer singleton:
 * BattleInfo for players, fields and units, AbilityManager for ability checks and efficacies, and
 * ActionManagerServer for actions. Ability tasks queue ServerTaskCheckAbilityCommon for their
 * timing and then after-tasks that refresh unit state or return to battle main. The death check
 * gathers dead, bounced and broken units from both fields and queues death handling, a life update
 * and a field ability update.
 */
using Battle.Dbg;
using Battle.Server.Ability;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Battle.Server
{
    /// <summary>
    /// タスクベース
    /// </summary>
    public abstract class ServerTaskBase
    {
        /// <summary>
        /// Lifecycle stages in the order a task passes through them; each On* method below moves
        /// the state one step forward, from Entry towards End.
        /// </summary>
        public enum TaskState
        {
            Entry,
            Exec,
            Leave,
            End,
        }

        /// <summary>
        /// Current lifecycle stage. The base constructor sets it to Entry, and it changes only
        /// through TaskStateChange.
        /// </summary>
        protected TaskState m_State;
        /// <summary>
        /// Player index the task acts for. Subclasses set it in their constructors; tasks built
        /// without a player, such as ServerTaskAbilityFortitude or ServerTaskBattleStart, leave it
        /// at 0.
        /// </summary>
        protected int m_PlayerId;

        /// <summary>
        /// プロパティー
        /// </summary>
        public TaskState State
        {
            get { return m_State; }
        }

        //==============================================================================
        // メソッドリスト
        //==============================================================================
        /// <summary>
        /// エントリー
        /// </summary>
        protected abstract bool Entry();
        /// <summary>
        /// 実行
        /// </summary>
        protected abstract bool Exec();
        /// <summary>
        /// リーヴ
        /// </summary>
        protected abstract bool Leave();

		//==============================================================================
		// 関数リスト
		//==============================================================================
		/// <summary>
		/// ステートを「エントリー」にして開始
		/// </summary>
		public ServerTaskBase()
		{
			// Every task starts in Entry. The base constructor runs before the derived constructor
			// body, so a subclass can rely on this state already being set.
			TaskStateChange( TaskState.Entry );
		}

        //==============================================================================
        /// <summary>
        /// エントリーへ遷移する時に呼ぶ
        /// </summary>
        public void OnEntry()
        {
            // The state moves to Exec before the override runs, so an Entry override can call
            // TaskStateChange itself and keep the final say; ServerTaskAutoAttack uses this to
            // jump straight to End. The override's return value is ignored.
            TaskStateChange( TaskState.Exec );
			this.Entry();
        }

        //==============================================================================
        /// <summary>
        /// 実行状態の処理
        /// </summary>
        public bool OnExec()
        {
            // Only a true return from the override advances the task to Leave. On false the task
            // stays in Exec and false is returned, so the caller can run it again later;
            // ServerTaskAutoAttack relies on this to attack one unit per pass.
            if( this.Exec() )
            {
                TaskStateChange( TaskState.Leave );
                return true;
            }
            else
            {
                return false;
            }
        }

        //==============================================================================
        /// <summary>
        /// リーヴ状態の処理
        /// </summary>
        public void OnLeave()
        {
            // As in OnEntry, the state is set to End before the override runs, and the override's
            // return value is ignored.
            TaskStateChange( TaskState.End );
			this.Leave();
        }

        //==============================================================================
        /// <summary>
        /// ステートを変更する
        /// </summary>
        /// <param name="state">変更するステート</param>
        public void TaskStateChange( ServerTaskBase.TaskState state )
        {
            // The new state is not checked against the current one, so any state can be set
            // directly, including an earlier one.
            m_State = state;
        }
    }

	//==============================================================================
	/// <summary>
	/// アビリティ_能力死亡時発動チェック
	/// </summary>
    public class ServerTaskAbilityAbilityDeath : ServerTaskBase
    {
        /// <summary>
        /// Handle of the dying unit, looked up on the field of m_PlayerId.
        /// </summary>
        private CardHandle m_UnitCardHandle;

        public ServerTaskAbilityAbilityDeath( int sendPlayer, CardHandle unitCardHandle)
        {
			m_PlayerId = sendPlayer;
            m_UnitCardHandle = unitCardHandle;
        }

		//==============================================================================
		protected override bool Entry()
		{
			return true;
		}

		//==============================================================================
		protected override bool Exec()
		{
            // Queues the AbilityDeath timing check for this unit behind this task. No attacker or
            // blocker handle is passed, because this death is not tied to a battle.
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind( this, new ServerTaskCheckAbilityCommon( Ability_Timing.AbilityDeath, Ability_TriggerType.Monster, m_PlayerId, m_UnitCardHandle, CardHandle.None, CardHandle.None ) );

            // 死亡タスク削除
            BattleServer.Instance.AbilityManager.RemoveAbilityDeadTaskUnit( BattleServer.Instance.BattleInfo.PlayerInfo( m_PlayerId ).FieldInfo.GetUnit( m_UnitCardHandle ) );
            
            // The unit's registered death task is removed here inside Exec, so the removal has
            // already happened by the time the check queued above runs.
            return true;
		}

		//==============================================================================
		protected override bool Leave()
		{
			return true;
		}
	}

	//==============================================================================
	/// <summary>
	/// アビリティ_攻撃対象決定時発動チェック
	/// </summary>
    public class ServerTaskAbilityAttackDecide : ServerTaskBase
    {
        private CardHandle m_UnitCardHandle;
        
        public ServerTaskAbilityAttackDecide( int sendPlayer, CardHandle unitCardHandle )
        {
            m_PlayerId = sendPlayer;
            m_UnitCardHandle = unitCardHandle;
        }

        //==============================================================================
        protected override bool Entry()
        {
            return true;
        }

		//==============================================================================
		protected override bool Exec()
		{
            ServerPlayerInfo playerInfo = BattleServer.Instance.BattleInfo.PlayerInfo( m_PlayerId );
            ServerUnitInfo atkUnit = playerInfo.FieldInfo.GetUnit( m_UnitCardHandle );

            // Records the attacking player and unit on the ability manager before the AttackDecide
            // check is queued, so that state is already set when the check's abilities are
            // processed.
            BattleServer.Instance.AbilityManager.OrgPlayerId = m_PlayerId;
            BattleServer.Instance.AbilityManager.OrgAtkIndex = atkUnit.CardHandle;
            BattleServer.Instance.AbilityManager.SetAttacker( true );

            // The block-selection wait is not queued here. It is passed to the AttackDecide check
            // task as an extra argument.
            ServerTaskBase subtask = new ServerTaskBlockSelectWait( m_PlayerId, m_UnitCardHandle );
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind( this, new ServerTaskCheckAbilityCommon( Ability_Timing.AttackDecide, Ability_TriggerType.Monster, m_PlayerId, atkUnit.CardHandle, CardHandle.None, CardHandle.None
                , subtask ) );

            return true;
        }

        //==============================================================================
        protected override bool Leave()
        {
            // Leave runs only after Exec has returned true. The attacker is looked up again by
            // handle, and the battle-start action receives its field Index, not its handle.
            ServerUnitInfo attackUnit = BattleServer.Instance.BattleInfo.PlayerInfo( m_PlayerId ).FieldInfo.GetUnit( m_UnitCardHandle );
            BattleServer.Instance.ActionManagerServer.AddAction( new ActionInfoUnitBattleStart( m_PlayerId, attackUnit.Index ), false );

            return true;
        }
    }

	//==============================================================================
	/// <summary>
	/// アビリティ_戦闘時死亡発動チェック実行
	/// </summary>
    public class ServerTaskAbilityBattleDeath : ServerTaskBase
    {
        private CardHandle m_UnitHandle;
        private CardHandle m_AtkHandle;
        private CardHandle m_BlkHandle;
        
        public ServerTaskAbilityBattleDeath( int sendPlayer, CardHandle unitHandle, CardHandle atkHandle, CardHandle blkHandle )
        {
            m_PlayerId = sendPlayer;
            m_UnitHandle = unitHandle;
            m_AtkHandle = atkHandle;
            m_BlkHandle = blkHandle;
        }

        //==============================================================================
        protected override bool Entry()
        {
            return true;
        }

		//==============================================================================
		protected override bool Exec()
		{
            // Unlike the other death checks, this one forwards the attacker and blocker handles,
            // so BattleDeath abilities receive both sides of the fight in which the unit died.
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind( this, new ServerTaskCheckAbilityCommon( Ability_Timing.BattleDeath, Ability_TriggerType.Monster, m_PlayerId, m_UnitHandle, m_AtkHandle, m_BlkHandle ) );
            
            return true;
		}

		//==============================================================================
		protected override bool Leave()
		{
			return true;
		}
	}

	//==============================================================================
	/// <summary>
	/// アビリティ_死亡チェック
	/// </summary>
    public class ServerTaskAbilityCheckDead : ServerTaskBase
    {
        /// <summary>
        /// True when this check was started from a field-ability update. In that case only units
        /// that this pass itself finds dead through CheckDead are collected.
        /// </summary>
        private bool m_IsFieldAbilityUpdate;

        public ServerTaskAbilityCheckDead( int sendPlayer, List<ServerUnitInfo> checkList, bool isFieldAbilityUpdate )
        {
            m_IsFieldAbilityUpdate = isFieldAbilityUpdate;
			m_PlayerId = sendPlayer;
        }

		//==============================================================================
		protected override bool Entry()
		{
			return true;
		}

		//==============================================================================
		protected override bool Exec()
		{
            // Units to process as removed in this pass. Each Turn and Index pair appears in it at
            // most once.
            List<ServerUnitInfo> deadUnitList = new List<ServerUnitInfo>();
            List<ServerUnitInfo> deadCheckUnitList = new List<ServerUnitInfo>();

            // Both fields are scanned, the turn player's first, so the death tasks queued below
            // follow that order.
            ServerPlayerInfo turnPlayerInfo = BattleServer.Instance.BattleInfo.GetTurnPlayer();
            ServerPlayerInfo rivalTurnPlayerInfo = BattleServer.Instance.BattleInfo.GetRivalTurnPlayer( turnPlayerInfo.Turn );
            deadCheckUnitList.AddRange( turnPlayerInfo.FieldInfo.UnitList );
            deadCheckUnitList.AddRange( rivalTurnPlayerInfo.FieldInfo.UnitList );
            foreach( var unit in deadCheckUnitList)
            {
                // Empty slots in a field's unit list are skipped.
                if( unit == null )
                {
                    continue;
                }

                // A unit that an earlier pass already collected is left alone. Units are marked
                // fixed below when they are added, so each unit is handled only once.
                if( unit.IsStatusFixed )
                {
                    continue;
                }

                // 死亡判定が行われた、かつ割かれた場合は状態異常による死亡も起こす
                bool isDeadedCheck = false;

                // 生存の場合は死亡判定する
                if( unit.IsLiving( false ) )
                {
                    // 死亡判定する
                    unit.CheckDead();
                    if( unit.IsDead )
                    {
                        // Set only when a unit that was still living failed CheckDead during this
                        // pass, which tells a new death apart from one marked earlier.
                        isDeadedCheck = true;
                    }
                }

                // Bounced and broken units count as leaving the field too, so they join the list
                // even if they are not dead.
                if( unit.IsDead || unit.IsBounce || unit.IsBreak )
                {
                    // フィールドアビリティ更新で呼び出された場合は死亡判定での死亡を行わない
                    if( m_IsFieldAbilityUpdate && ( isDeadedCheck == false ) )
                    {
                        // Example: during a field-ability update, a unit that was already dead,
                        // bounced or broken before this pass has isDeadedCheck false and is
                        // skipped. A unit that just failed CheckDead here is kept.
                        continue;
                    }

                    bool addFlag = true;
                    // Duplicates are found by their Turn and Index pair. A unit with Turn 1 and
                    // Index 3 that is already in the list is not added a second time.
                    foreach( ServerUnitInfo addedUnit in deadUnitList )
                    {
                        // プレイヤーIDと同じIndexのものがないか探す
                        if( (unit.Turn == addedUnit.Turn) && (unit.Index == addedUnit.Index))
                        {
                            // あったらもう一度入れない
                            addFlag = false;
                            break;
                        }
                    }

                    if( addFlag )
                    {
                        deadUnitList.Add( unit );
                        // Marking the unit fixed keeps later passes of this check from collecting
                        // it again.
                        unit.SetIsStatusFixed( true );
                    }
                }
            }

			// prevTask walks along the chain, so each new task goes behind the one added last and
			// the tasks run in the order they are created here, after this task.
			ServerTaskBase prevTask = this;

			foreach( ServerUnitInfo unit in deadUnitList )
			{
				// Only dead units get an AbilityDeath check. Bounced or broken units skip it but
				// still go to the single removal task below.
				if( unit.IsDead )
				{
					// The owning player's index comes from the unit's Turn, not from m_PlayerId,
					// because the list mixes units from both fields.
					ServerTaskBase newTask = new ServerTaskAbilityAbilityDeath( BattleServer.Instance.BattleInfo.GetTurnPlayer(unit.Turn).Index, unit.CardHandle );
					BattleServer.Instance.TaskManager.AddTaskInterruptBehind( prevTask, newTask );
					prevTask = newTask;
				}
			}

			if( deadUnitList.Count > 0 )
			{
				// プレイヤーIDは、このアビリティチェック内容によって変わる処理のものではないため、不要
				ServerTaskBase newTask = new ServerTaskUnitAbilityDeath( m_PlayerId, deadUnitList );
				BattleServer.Instance.TaskManager.AddTaskInterruptBehind( prevTask, newTask );
				prevTask = newTask;
			}

			// プレイヤーのライフ計算を行う
            {
                // The life update and then the field ability update are queued at the end of the
                // chain every time, even when no unit was collected.
                ServerTaskBase newTask = new ServerTaskPlayerLifeUpdate();
                BattleServer.Instance.TaskManager.AddTaskInterruptBehind(prevTask, newTask);
                prevTask = newTask;
            }

            // フィールドアビリティを更新する
            {
                ServerTaskBase newTask = new ServerTaskFieldAbilityUpdate();
                BattleServer.Instance.TaskManager.AddTaskInterruptBehind(prevTask, newTask);
                prevTask = newTask;
            }

            return true;
		}

		//==============================================================================
		protected override bool Leave()
		{
			return true;
		}
	}

	//==============================================================================
	/// <summary>
	/// アビリティ_傀儡化時発動チェック
	/// </summary>
    public class ServerTaskAbilityEvolve : ServerTaskBase
    {
        private CardHandle m_UnitHandle;
        
        public ServerTaskAbilityEvolve( int sendPlayer, CardHandle unitHandle )
        {
            m_PlayerId = sendPlayer;
            m_UnitHandle = unitHandle;
        }

        //==============================================================================
        protected override bool Entry()
        {
            return true;
        }

		//==============================================================================
		protected override bool Exec()
		{
            ServerTaskBase subTask = null;
            // Queues the Evolution timing check for the unit behind this task, with no attacker or
            // blocker handle.
            subTask = new ServerTaskCheckAbilityCommon( Ability_Timing.Evolution, Ability_TriggerType.Monster, m_PlayerId, m_UnitHandle, CardHandle.None, CardHandle.None );
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind( this, subTask );

            return true;
		}

		//==============================================================================
		protected override bool Leave()
		{
			return true;
		}
	}

	//==============================================================================
	/// <summary>
	/// アビリティ_傀儡化時発動チェック終了後処理
	/// </summary>
    public class ServerTaskAbilityEvolveAfter : ServerTaskBase
    {
        public ServerTaskAbilityEvolveAfter( int sendPlayer )
        {
            m_PlayerId = sendPlayer;
        }

        //==============================================================================
        protected override bool Entry()
        {
            return true;
        }

		//==============================================================================
		protected override bool Exec()
		{
			ServerPlayerInfo playerInfo = BattleServer.Instance.BattleInfo.PlayerInfo( m_PlayerId );

			// Hand and unit states are recomputed right away in Exec, before either of the tasks
			// queued below runs.
			playerInfo.HandsAndUnitsStateUpdate();

			ServerTaskBase subTask = null;
			ServerTaskBase prevTask = this;
			// The return to battle main comes first, and the UnitEvolveAfterAll event check is
			// chained behind it.
			subTask = new ServerTaskToBattleMain();
			BattleServer.Instance.TaskManager.AddTaskInterruptBehind( prevTask, subTask );
			prevTask = subTask;

			subTask = new ServerTaskEventCheck( EventDefine.Timing.UnitEvolveAfterAll );
			BattleServer.Instance.TaskManager.AddTaskInterruptBehind( prevTask, subTask );
			prevTask = subTask;
			
			return true;
		}

		//==============================================================================
		protected override bool Leave()
		{
			return true;
		}
	}

	//==============================================================================
	/// <summary>
	/// アビリティ_堅守判定
	/// </summary>
    public class ServerTaskAbilityFortitude : ServerTaskBase
	{
        public ServerTaskAbilityFortitude()
        {
        }
        
        //==============================================================================
        protected override bool Entry()
        {
            return true;
        }

        //==============================================================================
        protected override bool Exec()
        {
			// この先で後続タスクを作成するアビリティがあるため同時起動とする
            BattleServer.Instance.AbilityManager.ApplyEfficacyHukutu(null);
            
			// Exec finishes in one pass. Whatever ApplyEfficacyHukutu queues is left to the task
			// manager.
			return true;
        }

        //==============================================================================
        protected override bool Leave()
        {
			return true;
        }
	}

	//==============================================================================
	/// <summary>
	/// アビリティ_オーバークロック発動チェック
	/// </summary>
    public class ServerTaskAbilityOverclock : ServerTaskBase
    {
        private CardHandle m_UnitHandle;
        
        public ServerTaskAbilityOverclock( int sendPlayer, CardHandle unitHandle )
        {
            m_PlayerId = sendPlayer;
            m_UnitHandle = unitHandle;
        }

        //==============================================================================
        protected override bool Entry()
		{
			return true;
		}

		//==============================================================================
		protected override bool Exec()
		{
			ServerPlayerInfo playerInfo = BattleServer.Instance.BattleInfo.PlayerInfo( m_PlayerId );

			// This can be null if the unit is no longer on the field. In that case only the
			// after-task is queued.
			ServerUnitInfo unitInfo = playerInfo.FieldInfo.GetUnit( m_UnitHandle );

			// The after-task is queued whether or not the ability check below is added, so the
			// span check and the state refresh still happen when the unit is gone or blocked.
			BattleServer.Instance.TaskManager.AddTaskInterruptBehind( this, new ServerTaskAbilityOverclockAfter( m_PlayerId ) );

			// 不可効果がなければ実行
			if( unitInfo != null && unitInfo.FindSpEffect( ServerUnitLabelDefine.SpEffectLabel.UnableAbilityOverClock ) == null )
			{
				BattleServer.Instance.TaskManager.AddTaskInterruptBehind( this, new ServerTaskCheckAbilityCommon( Ability_Timing.OverClock, Ability_TriggerType.Monster, m_PlayerId, m_UnitHandle, CardHandle.None, CardHandle.None ) );
			}

            return true;
		}

		//==============================================================================
		protected override bool Leave()
		{
			return true;
		}
	}

	//==============================================================================
	/// <summary>
	/// アビリティ_オーバークロック発動終了後のチェック
	/// </summary>
    public class ServerTaskAbilityOverclockAfter : ServerTaskBase
    {
        public ServerTaskAbilityOverclockAfter( int sendPlayer )
        {
            m_PlayerId = sendPlayer;
        }

        //==============================================================================
        protected override bool Entry()
        {
            return true;
        }

		//==============================================================================
		protected override bool Exec()
		{
			// Queues a span check with OverClockAfter for this player's Turn value.
			BattleServer.Instance.TaskManager.AddTaskInterruptBehind( this, new ServerTaskCheckAbilitySpan( BattleServer.Instance.BattleInfo.PlayerInfo( m_PlayerId ).Turn, Ability_EffectSpan.OverClockAfter ) );

			// オーバークロック実行後のBP計算
			ServerPlayerInfo playerInfo = BattleServer.Instance.BattleInfo.PlayerInfo( m_PlayerId );
			// The BP refresh runs immediately, before the span check queued above is processed.
			playerInfo.HandsAndUnitsStateUpdate();

            return true;
		}

		//==============================================================================
		protected override bool Leave()
		{
			return true;
		}
	}

	//==============================================================================
	/// <summary>
	/// アビリティ_アタック貫通処理
	/// </summary>
    public class ServerTaskAbilityPenetrate : ServerTaskBase
    {
        /// <summary>
        /// 貫通元のユニット
        /// </summary>
        ServerUnitInfo m_AtkUnit;

        /// <summary>
        /// 相手のプレイヤー情報
        /// </summary>
        ServerPlayerInfo m_OpponentInfo;
		
		/// <summary>
		/// Keeps the attacking unit and the defending player as objects rather than handles and
		/// passes them unchanged to ApplyEfficacyPenetration in Exec.
		/// </summary>
		public ServerTaskAbilityPenetrate( ServerUnitInfo atkUnit, ServerPlayerInfo defPlayer )
		{
            m_AtkUnit = atkUnit;
            m_OpponentInfo = defPlayer;
        }

		//==============================================================================
		protected override bool Entry()
		{
			return true;
		}

		//==============================================================================
		protected override bool Exec()
		{
			// All the work happens in this single call, and Exec always finishes in one pass.
			BattleServer.Instance.AbilityManager.ApplyEfficacyPenetration( m_AtkUnit, m_OpponentInfo );
			return true;
		}

		//==============================================================================
		protected override bool Leave()
		{
			return true;
		}
	}

	//==============================================================================
	/// <summary>
	/// アビリティ_事前戦闘時発動チェック
	/// </summary>
    public class ServerTaskAbilityPreDuel : ServerTaskBase
    {
        private CardHandle m_AtkHandle;
        private CardHandle m_BlkHandle;
        
        public ServerTaskAbilityPreDuel( int sendPlayer, CardHandle atkHandle, CardHandle blkHandle )
        {
            m_PlayerId = sendPlayer;
            m_AtkHandle = atkHandle;
            m_BlkHandle = blkHandle;
        }

        //==============================================================================
        protected override bool Entry()
        {
            // Entry runs before Exec. It reports the battle to Mission and records the attacker
            // and blocker on BattleInfo, so both are already set when the PreDuel check runs.
            BattleServer.Instance.Mission.UnitBattle();

            ServerPlayerInfo playerInfo = BattleServer.Instance.BattleInfo.PlayerInfo( m_PlayerId );
            ServerPlayerInfo rivalPlayerInfo = BattleServer.Instance.BattleInfo.PlayerInfo( BattleServer.Instance.BattleInfo.GetOpponentPlayerId( m_PlayerId ) );
            BattleServer.Instance.BattleInfo.SetAtkUnit( playerInfo.FieldInfo.GetUnit( m_AtkHandle ) );
            // The blocker handle is looked up on the opponent's field, because it belongs to the
            // other player.
            BattleServer.Instance.BattleInfo.SetBlkUnit( rivalPlayerInfo.FieldInfo.GetUnit( m_BlkHandle ) );
            return true;
        }

		//==============================================================================
		protected override bool Exec()
		{
            ServerTaskBase subTask = null;
			ServerTaskBase prevTask = this;

            // The attacker handle is passed both as the user and as the attacker.
            subTask = new ServerTaskCheckAbilityCommon( Ability_Timing.PreDuel, Ability_TriggerType.Monster, m_PlayerId, m_AtkHandle, m_AtkHandle, m_BlkHandle );
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind( prevTask, subTask );
			prevTask = subTask;
			
            // The unit battle is chained behind the PreDuel check, so PreDuel abilities are
            // processed before the fight.
            subTask = new ServerTaskUnitBattle( m_PlayerId, m_AtkHandle, m_BlkHandle );
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind( prevTask, subTask );
			prevTask = subTask;

            return true;
		}

		//==============================================================================
		protected override bool Leave()
		{
			return true;
		}
	}

	//==============================================================================
	/// <summary>
	/// アビリティ_効果時発動チェック実行
	/// </summary>
    public class ServerTaskResolve : ServerTaskBase
    {
        private CardHandle m_AtkHandle;
        private CardHandle m_BlkHandle;
        private ServerCardInfo m_UseCardInfo;
        private BattleServerAbilityManager.CheckInfo m_CheckInfo;
        /// <summary>
        /// Entries whose efficacies are applied in list order in Exec. The two constructors differ
        /// only in whether they add one entry or many.
        /// </summary>
        private List<AbilityTaskInfo> m_AbilityTaskInfos = new List<AbilityTaskInfo>();
        
        public ServerTaskResolve( BattleServerAbilityManager.CheckInfo checkInfo, CardHandle atkHandle, CardHandle blkHandle, AbilityTaskInfo[] abilityTaskInfos, ServerCardInfo useCardInfo )
        {
            m_CheckInfo = checkInfo;
			// The player id is not passed in. It is taken from the turn player that matches the
			// ability user's turn.
			m_PlayerId = BattleServer.Instance.BattleInfo.GetTurnPlayer( checkInfo.UserPlayerTurn ).Index;
			m_AtkHandle = atkHandle;
            m_BlkHandle = blkHandle;
            m_UseCardInfo = useCardInfo;

			m_AbilityTaskInfos.Clear();
            m_AbilityTaskInfos.AddRange( abilityTaskInfos );
        }
        
        public ServerTaskResolve( BattleServerAbilityManager.CheckInfo checkInfo, CardHandle atkHandle, CardHandle blkHandle, AbilityTaskInfo abilityTaskInfos, ServerCardInfo useCardInfo )
        {
            m_CheckInfo = checkInfo;
			m_PlayerId = BattleServer.Instance.BattleInfo.GetTurnPlayer( checkInfo.UserPlayerTurn ).Index;
			m_AtkHandle = atkHandle;
            m_BlkHandle = blkHandle;
            m_UseCardInfo = useCardInfo;

			m_AbilityTaskInfos.Clear();
            m_AbilityTaskInfos.Add( abilityTaskInfos );
        }

        //==============================================================================
        protected override bool Entry()
        {
            // 2つ目にターゲットを入れる
            for (int i = 0; i < m_AbilityTaskInfos.Count; ++i)
            {
                // Runs for every entry before Exec reads their unit, card and ability lists.
                m_AbilityTaskInfos[i].SecondNoTargetToFirstTargetCopy();
            }
            return true;
        }

		//==============================================================================
        protected override bool Exec()
        {
            // Registers this task as current before the efficacies run. The value is read back
            // further down.
            BattleServer.Instance.AbilityManager.SetCurrentTask( this );

            if( m_AbilityTaskInfos.Count > 0 )
            {
                for( int i = 0; i < m_AbilityTaskInfos.Count; i++ )
                {
                    // A FieldEfficacy of 0 means the ability takes effect now. Any other value is
                    // stored as a field effect for the user instead of being applied.
                    if( m_AbilityTaskInfos[ i ].Ability.FieldEfficacy == 0 )
                    {
                        // The first efficacy uses the lists selected with false. The second
                        // efficacy, applied only when HaveEfficacy2 holds, uses the lists selected
                        // with true.
                        BattleServer.Instance.AbilityManager.ApplyEfficacy( m_AbilityTaskInfos[ i ].Ability,
                            false,
                            m_AbilityTaskInfos[ i ].GetUnitList( false ),
                            m_AbilityTaskInfos[ i ].GetCardList( false ),
                            m_AbilityTaskInfos[ i ].GetAbilityInfo( false ) );

                        if( BattleServer.Instance.AbilityManager.HaveEfficacy2( m_AbilityTaskInfos[ i ].Ability ) )
                        {
                            BattleServer.Instance.AbilityManager.ApplyEfficacy( m_AbilityTaskInfos[ i ].Ability,
                                true,
                                m_AbilityTaskInfos[ i ].GetUnitList( true ),
                                m_AbilityTaskInfos[ i ].GetCardList( true ),
                                m_AbilityTaskInfos[ i ].GetAbilityInfo( true ) );
                        }
                    }
                    else
                    {
                        //場の効果をリストに入れておく
                        BattleServer.Instance.AbilityManager.FieldAbilityEffectManager.AddEffect( m_CheckInfo.UserInfo, m_AbilityTaskInfos[ i ].Ability );
                    }
                }
            }

            // Read back after the efficacies rather than using this, so the after-check is placed
            // behind whatever task the ability manager holds as current at this point, which
            // starts out as this task.
            ServerTaskBase c = BattleServer.Instance.AbilityManager.CurrentTask;

            BattleServer.Instance.AbilityManager.ChangeEffectTiming();

            // ターンプレイヤーのトリガーゾーンにカードが存在しているならトリガーゾーンからカードを取り出し墓地へ送る
            ServerPlayerInfo userPlayerInfo = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
            // A card that was used from the player's trigger zone is taken out of the zone and
            // sent to the cemetery.
            if (userPlayerInfo.TriggerZoneInfo.HasTriggerZoneCard(m_UseCardInfo) == true)
            {
                userPlayerInfo.TriggerZoneInfo.ExtractCard(m_UseCardInfo.Index);
                userPlayerInfo.CemeteryAddCard(m_UseCardInfo, false);
            }

            // 2回発動するのを防ぐため上手に回す
            BattleServer.Instance.AbilityManager.ActionPackTarget( m_CheckInfo.UserPlayerTurn, m_CheckInfo.UserHandle );

            // Both players are sent in the update action. BPCheckDead then only runs CheckDead on
            // living units; removing dead units is left to the death check queued at the end.
            BattleServer.Instance.ActionManagerServer.AddAction( new ActionInfoPlayerUpdate( BattleServer.Instance.BattleInfo.MyPlayer, BattleServer.Instance.BattleInfo.OpponentPlayer ), false );
            BPCheckDead( BattleServer.Instance.BattleInfo.MyPlayer );
            BPCheckDead( BattleServer.Instance.BattleInfo.OpponentPlayer );

            // アビリティ発動後のチェック
            ServerTaskBase afterTask = new ServerTaskCheckAbilityCommon( Ability_Timing.AbilityAfter, Ability_TriggerType.Monster, m_PlayerId, m_CheckInfo.UserHandle, m_AtkHandle, m_BlkHandle );
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind( c, afterTask );
            c = afterTask;

            BattleServer.Instance.AbilityManager.AddCheckDeadTask( m_PlayerId, c, false );

            return true;
        }

		//==============================================================================
		protected override bool Leave()
		{
			return true;
		}
        
        /// <summary>
        /// Calls CheckDead on every living unit on one player's field. Units that are not living
        /// are not checked again.
        /// </summary>
        private void BPCheckDead( ServerPlayerInfo playerInfo )
        {
            ServerFieldInfo fieldInfo = playerInfo.FieldInfo;

            for( int i = 0; i < fieldInfo.UnitList.Count; i++ )
            {
                ServerUnitInfo unitInfo = fieldInfo.GetUnitForListIndex( i );
                if( unitInfo.IsLiving( false ) )
                {
                    unitInfo.CheckDead();
                }
            }
        }

    }

    /// <summary>
    /// アビリティ_召喚時発動チェック
    /// </summary>
	public class ServerTaskAbilitySummon : ServerTaskBase
    {
        private CardHandle m_UnitHandle;
		private Ability_Timing m_Timing;

        /// <summary>
        /// The timing defaults to Summon, and other timings can reuse this task. SummonAfter treats
        /// AbilitySummon differently.
        /// </summary>
        public ServerTaskAbilitySummon( int sendPlayer, CardHandle unitHandle, Ability_Timing timing = Ability_Timing.Summon )
        {
            m_PlayerId = sendPlayer;
            m_UnitHandle = unitHandle;
			m_Timing = timing;
        }

        //==============================================================================
        protected override bool Entry()
        {
            return true;
        }

		//==============================================================================
		protected override bool Exec()
		{
            ServerTaskBase subTask = null;
            // Queues a check for the given timing on the summoned unit, behind this task.
            subTask = new ServerTaskCheckAbilityCommon( m_Timing, Ability_TriggerType.Monster, m_PlayerId, m_UnitHandle, CardHandle.None, CardHandle.None );
            BattleServer.Instance.TaskManager.AddTaskInterruptBehind( this, subTask );

            return true;
		}

		//==============================================================================
		protected override bool Leave()
		{
			return true;
		}
	}

    /// <summary>
    /// アビリティ_召喚時発動チェック終了後処理
    /// </summary>
    public class ServerTaskAbilitySummonAfter : ServerTaskBase
    {
        private Ability_Timing m_Timing;

        public ServerTaskAbilitySummonAfter( int sendPlayer, Ability_Timing timing )
        {
            m_PlayerId = sendPlayer;
            m_Timing = timing;
        }

        //==============================================================================
        protected override bool Entry()
        {
            return true;
        }

		//==============================================================================
		protected override bool Exec()
		{
			ServerPlayerInfo playerInfo = BattleServer.Instance.BattleInfo.PlayerInfo( m_PlayerId );

			// Hand and unit states are recomputed right away, before the chained tasks below run.
			playerInfo.HandsAndUnitsStateUpdate();

			ServerTaskBase subTask = null;
			ServerTaskBase prevTask = this;

			// Example: with timing Summon, ToBattleMain and then the UnitSummmonAfterAll event
			// check are queued. With timing AbilitySummon, only the event check is queued.
			if( m_Timing != Ability_Timing.AbilitySummon )
			{
				subTask = new ServerTaskToBattleMain();
				BattleServer.Instance.TaskManager.AddTaskInterruptBehind( prevTask, subTask );
				prevTask = subTask;
			}

			subTask = new ServerTaskEventCheck( EventDefine.Timing.UnitSummmonAfterAll );
			BattleServer.Instance.TaskManager.AddTaskInterruptBehind( prevTask, subTask );
			prevTask = subTask;

			return true;
		}

		//==============================================================================
		protected override bool Leave()
		{
			return true;
		}
	}

    /// <summary>
    /// 自動アタック
    /// </summary>
    public class ServerTaskAutoAttack : ServerTaskBase
    {
        private ServerPlayerInfo m_Player;
        private List<ServerUnitInfo> m_AttackList = new List<ServerUnitInfo>();
        /// <summary>
        /// Round number at construction time, compared again in Entry.
        /// </summary>
        private int m_Round;

        public ServerTaskAutoAttack( int playerIndex )
        {
            m_PlayerId = playerIndex;
            m_Round = BattleServer.Instance.BattleInfo.ProgressInfo.Round;
        }

        //==============================================================================
        protected override bool Entry()
        {
            // Example: a task built in round 3 but entered in round 4 goes straight to End and
            // collects no attackers.
            if( m_Round != BattleServer.Instance.BattleInfo.ProgressInfo.Round )
            {
                TaskStateChange( TaskState.End );
                return true;
            }

            m_Player = BattleServer.Instance.BattleInfo.PlayerInfo( m_PlayerId );

            //※オートアタックモードをOnにするとアビリティ処理でユニット変化を行わないようにする
            m_Player.SetAutoAttackMode( true );

            // Takes a snapshot of the units that can attack at entry. Exec works through this
            // list.
            for( int i = 0; i < m_Player.FieldInfo.UnitList.Count; i++ )
            {
                ServerUnitInfo unit = m_Player.FieldInfo.UnitList[ i ];
                if( unit.IsAttack )
                {
                    m_AttackList.Add( unit );
                }
            }

            return true;
        }

		//==============================================================================
		protected override bool Exec()
		{
            // If auto-attack mode was turned off in the meantime, Exec finishes at once.
            if( m_Player.AutoAttackMode )
            {
                //※攻撃可能なユニットをアタックさせていく
                for( int i = 0; i < m_AttackList.Count; i++ )
                {
                    ServerUnitInfo unit = m_AttackList[ i ];
                    // The flag is checked again because an earlier attack may have changed it.
                    // Units that can no longer attack stay in the list but are passed over.
                    if( unit.IsAttack )
                    {
						// A unit whose handle no longer belongs to any player is skipped.
						if( BattleServer.Instance.BattleInfo.GetPlayerAtCardHandle( unit.CardHandle ) == null )
						{
							continue;
						}

                        // Removing the unit before returning stops it from being picked again on
                        // the next pass. The loop ends right after this, so the removal does not
                        // disturb the iteration.
                        m_AttackList.Remove( unit );

                        // The attack task is inserted in front of this task, and this task runs
                        // its Exec again afterwards.
                        BattleServer.Instance.TaskManager.AddTaskInterruptFront( this, new ServerTaskUnitAttack( m_Player.Index, unit.Index ) );
                        // Returning false keeps the task in Exec, so the next OnExec call picks
                        // the next attacker. Only one unit attacks per pass.
                        return false;
                    }
                }
            }

			// Reached when no attacker is left or the mode is off, which moves the task to Leave.
			return true;
		}

		//==============================================================================
		protected override bool Leave()
		{
            // If the mode is still on, auto-attack ends here and play returns to battle main. If
            // it was already turned off, no return task is queued.
            if( m_Player.AutoAttackMode )
            {
                m_Player.SetAutoAttackMode( false );
                BattleServer.Instance.TaskManager.AddTaskInterruptBehind( this, new ServerTaskToBattleMain() );
            }

			return true;
		}
	}

    /// <summary>
    /// バトルスタート
    /// </summary>
    public class ServerTaskBattleStart : ServerTaskBase
    {
        public ServerTaskBattleStart()
        {
        }

        //==============================================================================
        protected override bool Entry()
        {
            return true;
        }

		//==============================================================================
		protected override bool Exec()
		{
			// Writes a debug log entry that the battle phase has started.
			SingletonMonoBehaviour<BattleDebug>.Instance.AddLog( "戦闘フェーズ開始" );
			
			// Exec finishes in one pass and only sets the game phase. The client action and the
			// first turn start are sent from Leave.
			BattleServer.Instance.BattleInfo.ProgressInfo.SetGameState( EGamePhase.Battle_Start );
            return true;
		}

		//==============================================================================
		protected override bool Leave()
		{
            // The battle-start action is created in Leave, after the phase has been set to
            // Battle_Start, so it carries that phase.
            BattleServer.Instance.ActionManagerServer.AddAction( CreateActionInfoBattleStart(), false );

			// The first ServerTaskTurnStart is queued behind this task.
			BattleServer.Instance.TaskManager.AddTaskInterruptBehind( this, new ServerTaskTurnStart() );

			return true;
		}

        /// <summary>
        /// Builds the battle-start action from the current progress info and from both players'
        /// info as held on BattleInfo.
        /// </summary>
        private ActionInfoBattleStart CreateActionInfoBattleStart()
        {
            // ゲームで必要な情報を抽出する
            ServerBattleInfo battleInfo = BattleServer.Instance.BattleInfo;
            ServerPlayerInfo myPlayer = battleInfo.MyPlayer;
            ServerPlayerInfo opponentPlayer = battleInfo.OpponentPlayer;
            ServerProgressInfo progressInfo = battleInfo.ProgressInfo;
            
            // アクション情報を設定して結果を返す
            ActionInfoBattleStart result = new ActionInfoBattleStart( progressInfo, myPlayer, opponentPlayer );
            
            return result;
        }

	}

}
