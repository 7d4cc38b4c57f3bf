/*
 * Shows a block declaration as two animations in sequence: first the field's block setup, then the
 * blocking unit's own entry animation. Each stage's callback advances the state, with DirectionEnd
 * moving to EntryAnim and AnimEnd moving to End, while Direction and EntryAnimWait just idle.
 * Reaching End releases the hand lock set in the Start state and finishes the action.
 */
namespace Battle
{
	public class BattleActionUnitBlock : BaseBattleAction
	{
		enum EDirectionState
		{
			Start,
			Direction,
			EntryAnim,
			EntryAnimWait,
			End,
		}

		EDirectionState m_DirectionState;
		Server.ActionInfoUnitBlock m_Info;

		public BattleActionUnitBlock( Server.ActionInfoUnitBlock info )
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
					// Locked here and released only in the End state.
					SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockNormal( true );
					SelfFieldController field = (SelfFieldController)BattleContext.Instance.GetPlayer( true ).Field;
                    // The first argument is true when the local player is the attacker.
                    field.SetBlockUnit(BattleContext.Instance.PlayerSelf.PlayerInfo.Index == m_Info.AttackPlayerIndex, m_Info.AttackUnitIndex, m_Info.BlockUnitIndex, DirectionEnd);
                    m_DirectionState = EDirectionState.Direction;
					break;
				}
				case EDirectionState.Direction:
				{
					break;
				}
				case EDirectionState.EntryAnim:
				{
					bool self = !( BattleContext.Instance.PlayerSelf.PlayerInfo.Index == m_Info.AttackPlayerIndex ); //攻撃してくるのはプレイヤーの反対
					PlayerController player = BattleContext.Instance.GetPlayer( self );
					// The block index is looked up on the defending side's field, so it must
					// belong to that side.
					Unit unit = player.Field.GetUnitControllerFromIndex( m_Info.BlockUnitIndex );
					unit.OnEntryBlock( AnimEnd );
					m_DirectionState = EDirectionState.EntryAnimWait;
					break;
				}
				case EDirectionState.EntryAnimWait:
				{
					break;
				}
				case EDirectionState.End:
				{
					SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockRelease();
					return true;
				}
			}
			return false;
		}

		void DirectionEnd()
		{
			m_DirectionState = EDirectionState.EntryAnim;
		}

		void AnimEnd()
		{
			m_DirectionState = EDirectionState.End;
		}
	}
}
