/*
 * Tutorial battle step that points out CP. In Start it locks the hand, choosing the large lock
 * when Param1 is 0 and the normal lock otherwise. It then waits until the self hand window has
 * finished animating before it shows text and places the cursor. Param1 0 tracks the self large
 * hand window, using the pointer variant when Param2 is 1; any other Param1 uses the opponent CP
 * cursor. After IsEnd it releases the hand lock and finishes; if the game phase is End it finishes
 * at once without that release.
 */
namespace Battle
{
	using Battle.Server;

	public class TutorialEventEmphasisCp : BaseBattleAction
	{
		private enum EDirectionState
		{
			Start,

			HandWindowAnim,

			Actis,

			End,
		}
		private EDirectionState m_DirectionState;
		private TutorialDefine.BaseEventInfo m_Event;

		private SelfHandWindowSwitchController m_HandWindow;

		public TutorialEventEmphasisCp( TutorialDefine.BaseEventInfo e)
		{
			m_Event = e;
		}

		protected override bool Entry()
		{
			// The hand window is looked up once here, and HandWindowAnim relies on it being set
			// before Exec runs.
			m_HandWindow = BattleObjects. Get < SelfHandWindowSwitchController>( EObject. SelfHandWindowSwitchController);
			return true;
		}

		protected override bool Exec()
		{
			if ( BattleServer.Instance. BattleInfo. ProgressInfo. GameState == EGamePhase. End)
			{
				return true;
			}

			return Direction();
		}

		protected override bool Leave()
		{
			if ( m_Event.CursorClear)
			{
				TutorialController.Instance. HideCursor();
			}
			return true;
		}

		private bool Direction()
		{
			switch ( m_DirectionState)
			{
				case EDirectionState.Start :
				{
					// Param1 0 selects the player's own large hand view, and every other value
					// selects the opponent-side branch.
					if ( m_Event. Param1 == 0)
					{
						OperationControllerBase.Instance. HandLockLarge( true);
					}
					else
					{
						OperationControllerBase.Instance. HandLockNormal( true);
					}

					m_DirectionState = EDirectionState.HandWindowAnim;
					break;
				}
				case EDirectionState.HandWindowAnim :
				{
					// The text and cursor wait until the window animation stops, so the tracking
					// cursor attaches to the window at its final place.
					if ( !m_HandWindow. IsWindowAnimation())
					{
						TutorialController.Instance. SetActis( m_Event. Text, m_Event. PrevTextClear, true);
						if ( m_Event. Param1 == 0)
						{
							if ( m_Event. Param2 == 1)
							{
								// Any Param2 other than 1 falls through to the plain CP_Self_Large
								// cursor below.
								TutorialController.Instance. SetCursorTracking( TutorialResource.ERes. CP_Self_Large_Pointer, BattleObjects. Get( EObject. PlayersSelfLargeHandWindow), true);
							}
							else
							{
								TutorialController.Instance. SetCursorTracking( TutorialResource.ERes. CP_Self_Large, BattleObjects. Get( EObject. PlayersSelfLargeHandWindow), true);
							}
						}
						else
						{
							TutorialController.Instance. SetCursor( TutorialResource.ERes. CP_Opponent);
						}

						m_DirectionState = EDirectionState.Actis;
					}
					break;
				}
				case EDirectionState.Actis :
				{
					if ( TutorialController.Instance. IsEnd())
					{
						m_DirectionState = EDirectionState.End;
					}
					break;
				}
				case EDirectionState.End :
				{
					// Both lock variants taken in Start are released through the same
					// HandLockRelease call.
					OperationControllerBase.Instance. HandLockRelease();

					return true;
				}
			}

			return false;
		}
	}
}
