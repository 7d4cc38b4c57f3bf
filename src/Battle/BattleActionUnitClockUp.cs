/*
 * Shows a unit's level change and then applies the server's unit info to it. Entry finds the unit
 * on its owner's field and either starts the effect sequence or, when IsUp is false, jumps
 * straight to End so that only the parameters are updated. Below the maximum level a level-up
 * effect plays, and at the maximum an overclock effect plays. Either effect is followed by a
 * half-second wait.
 */
namespace Battle
{
	public class BattleActionUnitClockUp : BaseBattleAction
	{
		enum EDirectionState
		{
			Start,
			Direction,
			End,
		}

		static readonly float DirectionWait = 0.5f;

		EDirectionState m_DirectionState;
		Server.ActionInfoUnitClockUp m_Info;
		Unit m_Unit;

		float m_DirectionCount;

		public BattleActionUnitClockUp( Server.ActionInfoUnitClockUp info )
		{
			m_Info = info;
		}

		protected override bool Entry()
		{
			SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();

            bool self = BattleContext.Instance.PlayerSelf.PlayerInfo.Index == m_Info.PlayerIndex;
            PlayerController player = BattleContext.Instance.GetPlayer( self );
            m_Unit = player.Field.GetUnitControllerFromIndex( m_Info.UnitIndex );

            // When no unit matches the index, the index is logged and the action state is set to
            // End.
            if (m_Unit == null)
            {
                UnityEngine.Debug.Log("クロックアップするユニットが見つからない:index " + m_Info.UnitIndex);
                StateChange(ActionState.End);
                return true;
            }

            if (m_Info.IsUp)
            {
                m_DirectionState = EDirectionState.Start;
            }
            else
            {
                m_DirectionState = EDirectionState.End;
            }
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
					// The ClockUp window appears only for the local player's units below the
					// maximum level.
					if ( m_Unit.IsSelfUnit && m_Info.UnitInfo.Lv <BattleDefine.MaxUnitLevel )
					{
						ActisWindowController.Instance.Play( ActisWindowController.Timing.ClockUp );
					}
					if (m_Info.UnitInfo.Lv < BattleDefine.MaxUnitLevel)
					{
						m_Unit.GetComponent<UnitViewController>().PlayLevelUpEffect();
					}
					else
					{
						m_Unit.GetComponent<UnitViewController>().PlayOverClockEffect();
					}
					SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play( BattleSEManager.CueId.kUnitClockUp, null );
					// The info window shows the new level taken from the server's unit info.
					BpInfoManager.Instance.SetWindow(m_Unit, BpInfoController.EWindowType.ClockUp, m_Info.UnitInfo.Lv, 0);
					m_DirectionCount = 0.0f;
					m_DirectionState = EDirectionState.Direction;
					break;
				}
				case EDirectionState.Direction:
				{
					if ( m_DirectionCount < DirectionWait )
					{
						m_DirectionCount += UnityEngine.Time.deltaTime;
					}

					if ( m_DirectionCount >= DirectionWait )
					{
						m_DirectionState = EDirectionState.End;
					}
					break;
				}
				case EDirectionState.End:
				{
					// Parameters are applied last, so the unit keeps its old level on screen
					// during the effect.
					m_Unit.ParameterUpdate( m_Info.UnitInfo );
					return true;
				}
			}
			return false;
		}
	}
}
