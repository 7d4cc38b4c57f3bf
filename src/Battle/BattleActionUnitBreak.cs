/*
 * Destroys the listed units of both players: each one plays its death effect and is removed from
 * its field by index. A short pause then lets the effects show before the graveyards and field
 * layout are updated. The sound and a voice line play once for the whole batch, and the attack
 * line is rebuilt if it is showing and the destroyed indexes affect it.
 */
namespace Battle
{
	public class BattleActionUnitBreak : BaseBattleAction
	{
		enum EDirectionState
		{
			Start,
			Direction,
			End,
		}

		/// <summary>
		/// Seconds spent in the Direction state after the effects start.
		/// </summary>
		static readonly float DirectionWait = 0.5f;
		EDirectionState m_DirectionState;
		Server.ActionInfoUnitBreak m_Info;

		float m_DirectionCount;

		public BattleActionUnitBreak( Server.ActionInfoUnitBreak info )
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
					FieldControllerBase field;
					int count = 0;

					field = BattleContext.Instance.PlayerSelf.Field;
					count = m_Info.SelfUnitIndexes.Count;
					for ( int i = 0; i < count; i++ )
					{
						Unit unit = field.GetUnitControllerFromIndex( m_Info.SelfUnitIndexes[i] );
						// Unity's null check on the unit: a missing controller skips only the
						// effect, and the index is still removed.
						if ( unit )
						{
							unit.ViewController.PlayDeadEffect();
						}
						field.RemoveUnitIndex( m_Info.SelfUnitIndexes[i] );
					}

					field = BattleContext.Instance.PlayerOpponent.Field;
					count = m_Info.OpponentUnitIndexes.Count;
					for ( int i = 0; i < count; i++ )
					{
						Unit unit = field.GetUnitControllerFromIndex( m_Info.OpponentUnitIndexes[i] );
						if ( unit )
						{
							unit.ViewController.PlayDeadEffect();
						}
						field.RemoveUnitIndex( m_Info.OpponentUnitIndexes[i] );
					}

					SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play( BattleSEManager.CueId.kUnitDestroy, null );

					// The local player's voice line depends on which side lost units: the
					// destroyed cue if any local unit is listed, otherwise the destroy cue.
					if ( m_Info.SelfUnitIndexes.Count > 0 )
					{
						BattleContext.Instance.PlayerSelf.PlayVoice( CharaVoiceManager.CueId.kUnitDestroyed );
					}
					else
					{
						BattleContext.Instance.PlayerSelf.PlayVoice( CharaVoiceManager.CueId.kUnitDestroy );
					}

					m_DirectionState = EDirectionState.Direction;
                    break;
				}
				case EDirectionState.Direction:
				{
					// m_DirectionCount starts at zero on a new instance and gathers frame time.
					// For example, at 0.2 s per frame it reaches 0.6 on the third Direction call,
					// which moves to End.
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
					BattleContext.Instance.PlayerSelf.Cemetery.ParameterUpdate(m_Info.SelfCemeteryInfo);
					BattleContext.Instance.PlayerOpponent.Cemetery.ParameterUpdate( m_Info.OpponentCemeteryInfo );

					BattleContext.Instance.PlayerSelf.Field.AlignUnits(true);
					BattleContext.Instance.PlayerOpponent.Field.AlignUnits(true);
					AttackLineController controller = BattleObjects.Get<AttackLineController>(EObject.AttackLine);
					// The attack line is rebuilt only when it is active and reports that the
					// destroyed indexes require it.
					if (controller.IsActive() && controller.IsReSetup(m_Info.SelfUnitIndexes, m_Info.OpponentUnitIndexes))
					{
						controller.ReSetup();
					}
					return true;
				}
			}
			return false;
		}
	}
}
