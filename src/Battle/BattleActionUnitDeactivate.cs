/*
 * Deactivates the listed units on one player's field, waits just over 0.2 seconds, and then
 * applies the server's field info to that player in Leave. Entry picks the player by comparing the
 * server's player index with the local player's.
 */
namespace Battle
{
	public class BattleActionUnitDeactivate : BaseBattleAction
	{
		enum EDirectionState
		{
			Start,
			Direction,
			End,
		}

		static readonly float ActionTime = 0.2f;
		EDirectionState m_DirectionState;
		Server.ActionInfoUnitDeactivate m_Info;

		PlayerController m_Player;

		float m_Timer;

		public BattleActionUnitDeactivate( Server.ActionInfoUnitDeactivate info )
		{
			m_Info = info;
		}

		protected override bool Entry()
		{
			SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();

			bool self = ( BattleContext.Instance.PlayerSelf.PlayerInfo.Index == m_Info.PlayerIndex );
			m_Player = BattleContext.Instance.GetPlayer( self );

			m_DirectionState = EDirectionState.Start;
			return true;
		}

		protected override bool Exec()
		{
			return Direction();
		}

		protected override bool Leave()
		{
			// Field parameters change only after the wait, so the deactivation visuals appear
			// before the server state is applied.
			m_Player.Field.ParameterUpdate( m_Info.FieldInfo );
			return true;
		}

		bool Direction()
		{
			switch ( m_DirectionState )
			{
				case EDirectionState.Start:
				{
					FieldControllerBase field = m_Player.Field;
					for ( int i = 0; i < m_Info.UnitIndexes.Count; i++ )
					{
						field.GetUnitControllerFromIndex( m_Info.UnitIndexes[i] ).Deactivate();
					}

					m_Timer = 0;
					m_DirectionState = EDirectionState.Direction;
					break;
				}
				case EDirectionState.Direction:
				{
					m_Timer += UnityEngine.Time.deltaTime;
					// The comparison is strict, so the timer must pass ActionTime. For example, at
					// 0.1 s per frame the Direction state usually ends on the third call, when the
					// timer reaches about 0.3.
					if ( m_Timer > ActionTime )
					{
						m_DirectionState = EDirectionState.End;
					}
					break;
				}
				case EDirectionState.End:
				{
					return true;
				}
			}
			return false;
		}

		void AnimEnd()
		{
			m_DirectionState = EDirectionState.Start;
		}

		void DirectionEnd()
		{
			SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play( BattleSEManager.CueId.kUnitWithdrawal, null );
			m_DirectionState = EDirectionState.End;
		}
	}
}
