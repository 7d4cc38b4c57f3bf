/*
 * Sends the listed units of both players off the field in one combined animation, then applies the
 * server's player info and realigns both fields. Only the first unit started receives the
 * DirectionEnd callback, so completion follows that unit's animation, and the others get null.
 */
namespace Battle
{
	public class BattleActionUnitBounce : BaseBattleAction
	{
		enum EDirectionState
		{
			Start,
			Direction,
			End,
		}

		EDirectionState m_DirectionState;
		Server.ActionInfoUnitBounce m_Info;

		public BattleActionUnitBounce( Server.ActionInfoUnitBounce info )
		{
			m_Info = info;
		}

		protected override bool Entry()
		{
			SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();
			m_DirectionState = EDirectionState.Start;

			return true;
		}

		protected override bool Exec()
		{
			return Direction();
		}

		protected override bool Leave()
		{
			return true;
		}

		bool Direction()
		{
			switch ( m_DirectionState )
			{
				case EDirectionState.Start:
				{
					SelfFieldController field = (SelfFieldController)BattleContext.Instance.GetPlayer( true ).Field;

					int count = 0;
					// Stays true until a unit is started, so it both picks the unit that gets the
					// callback and tells whether any animation began.
					bool firstFlag = true;

					count = m_Info.SelfUnitIndexes.Count;
					for ( int i = 0; i < count; i++ )
					{
						if ( firstFlag )
						{
							firstFlag = false;
							// Example: with two self units and one opponent unit, only the first
							// self unit carries DirectionEnd, and the second self unit and the
							// opponent's unit run with no callback.
							field.ExecUnitEvacuation( true, m_Info.SelfUnitIndexes[i], DirectionEnd );
						}
						else
						{
							field.ExecUnitEvacuation( true, m_Info.SelfUnitIndexes[i], null );
						}
					}

					count = m_Info.OpponentUnitIndexes.Count;
					for ( int i = 0; i < count; i++ )
					{
						if ( firstFlag )
						{
							firstFlag = false;
							field.ExecUnitEvacuation( false, m_Info.OpponentUnitIndexes[i], DirectionEnd );
						}
						else
						{
							field.ExecUnitEvacuation( false, m_Info.OpponentUnitIndexes[i], null );
						}
					}

					// With both lists empty no callback will ever come, so the state goes straight
					// to End instead of waiting in Direction.
					if ( !firstFlag )
					{
						m_DirectionState = EDirectionState.Direction;
					}
					else
					{
						m_DirectionState = EDirectionState.End;
					}
					break;
				}
				case EDirectionState.Direction:
				{
					break;
				}
				case EDirectionState.End:
				{
					BattleContext.Instance.PlayerSelf.ParameterUpdate( m_Info.SelfPlayerInfo );
					BattleContext.Instance.PlayerOpponent.ParameterUpdate( m_Info.OpponentPlayerInfo );

					BattleContext.Instance.PlayerSelf.Field.AlignUnits( true );
					BattleContext.Instance.PlayerOpponent.Field.AlignUnits( true );
					return true;
				}
			}
			return false;
		}

		void DirectionEnd()
		{
			// The withdrawal sound plays once, when the unit that carries the callback finishes.
			SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play( BattleSEManager.CueId.kUnitWithdrawal, null );
			m_DirectionState = EDirectionState.End;
		}
	}
}
