/*
 * Tutorial battle step that shows its text, applies the large hand lock and attaches a CardLarge
 * tracking cursor to the player's own hand card at index Param1. It waits until the tutorial
 * controller reports IsEnd, then releases the lock and finishes. It finishes at once if the game
 * phase is End, which skips that release.
 */
namespace Battle
{
	using Battle.Server;

	public class TutorialEventEmphasisHand : BaseBattleAction
	{
		private enum EDirectionState
		{
			Start,

			Actis,

			End,
		}
		private EDirectionState m_DirectionState;
		private TutorialDefine.BaseEventInfo m_Event;

		public TutorialEventEmphasisHand( TutorialDefine.BaseEventInfo e)
		{
			m_Event = e;
		}

		protected override bool Entry()
		{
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
					// The text and lock are set in the same Exec as the cursor, with no wait for
					// any window animation.
					TutorialController.Instance. SetActis( m_Event. Text, m_Event. PrevTextClear, true);
					OperationControllerBase.Instance. HandLockLarge( true);
					// Param1 is used directly as the index into the player's hand, so it must name
					// an existing card when Start runs.
					TutorialController.Instance. SetCursorTracking( TutorialResource.ERes. CardLarge, BattleContext.Instance. PlayerSelf.Hands.Hands[m_Event. Param1].gameObject);

					m_DirectionState = EDirectionState.Actis;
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
					// The lock taken in Start is released only here.
					OperationControllerBase.Instance. HandLockRelease();

					return true;
				}
			}

			return false;
		}
	}
}
