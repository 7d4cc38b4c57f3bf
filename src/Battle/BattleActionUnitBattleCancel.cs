/*
 * Plays the cancelled-battle animation for the given attack and block indexes, and finishes once
 * the field reports that the animation is done. Exec advances Direction each call, and the
 * Direction state idles until the DirectionEnd callback moves it to End.
 */
namespace Battle
{
	public class BattleActionUnitBattleCancel : BaseBattleAction
	{
		enum EDirectionState
		{
			Start,
			Direction,
			End,
		}

		EDirectionState m_DirectionState;
		Server.ActionInfoUnitBattleCancel m_Info;

        public BattleActionUnitBattleCancel( Server.ActionInfoUnitBattleCancel info )
        {
            m_Info = info;
        }

        protected override bool Entry()
        {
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

                    // IsTouchUnit is passed to the field unchanged.
                    field.ExecUnitBattleCancel(BattleContext.Instance.IsSelfTurn(), m_Info.AttackUnitIndex, m_Info.BlockUnitIndex, DirectionEnd, m_Info.IsTouchUnit);
					m_DirectionState = EDirectionState.Direction;
					break;
				}
				case EDirectionState.Direction:
				{
					break;
				}
				case EDirectionState.End:
				{
					return true;
				}
			}
			return false;
		}

		void DirectionEnd()
		{
			m_DirectionState = EDirectionState.End;
		}
	}
}
