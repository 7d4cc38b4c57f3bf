/*
 * Plays the attack declaration for the attacking unit and finishes when the one callback given
 * DirectionEnd fires. On the local player's turn, the unit's own entry animation carries the
 * callback and the field's attack setup gets none. On the opponent's turn, the field setup carries
 * it. Exec calls Direction each frame, which idles in the Direction state until DirectionEnd moves
 * it to End.
 */
namespace Battle
{
	public class BattleActionUnitBattleStart : BaseBattleAction
	{
		enum EDirectionState
		{
			EntryAnim,
			EntryAnimWait,
			Start,
			Direction,
			End,
		}

		EDirectionState m_DirectionState;
		Server.ActionInfoUnitBattleStart m_Info;

		public BattleActionUnitBattleStart( Server.ActionInfoUnitBattleStart info )
		{
			m_Info = info;
		}

		protected override bool Entry()
		{
			// Operation input is locked here, and nothing in this action releases it.
			SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();
			m_DirectionState = EDirectionState.EntryAnim;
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
				case EDirectionState.EntryAnim:
				{
					if ( BattleContext.Instance.IsSelfTurn() )
					{
						Unit unit = BattleContext.Instance.GetPlayer( true ).Field.GetUnitControllerFromIndex( m_Info.AttackUnitIndex );
						unit.OnEntryAttack( DirectionEnd );

						SelfFieldController field = (SelfFieldController)BattleContext.Instance.GetPlayer( true ).Field;
						// Null here because completion is already tied to the unit's
						// OnEntryAttack.
						field.SetAttackUnit( BattleContext.Instance.IsSelfTurn(), m_Info.AttackUnitIndex, null );
					}
					else
					{
						SelfFieldController field = (SelfFieldController)BattleContext.Instance.GetPlayer( true ).Field;
						field.SetAttackUnit( BattleContext.Instance.IsSelfTurn(), m_Info.AttackUnitIndex, DirectionEnd );
					}
					m_DirectionState = EDirectionState.Direction;
					break;
				}
				case EDirectionState.EntryAnimWait:
				{
				}
				break;
				case EDirectionState.Start:
				{
					break;
				}
				case EDirectionState.Direction:
				{
				}
				break;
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
			m_DirectionState = EDirectionState.End;
		}
	}
}
