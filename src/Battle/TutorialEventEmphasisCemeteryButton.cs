/*
 * Tutorial battle step that shows its text, applies the large hand lock and puts a cursor on the
 * cemetery button. It waits until the tutorial controller reports IsEnd, then releases the hand
 * lock and finishes. If the game phase is End, Exec returns before Direction runs, so the release
 * in End does not happen on that path.
 */
namespace Battle
{
	using Battle.Server;

	public class TutorialEventEmphasisCemeteryButton : BaseBattleAction
	{
		private enum EDirectionState
		{
			Start,

			Actis,

			End,
		}
		private EDirectionState m_DirectionState;
		private TutorialDefine.BaseEventInfo m_Event;

		public TutorialEventEmphasisCemeteryButton( TutorialDefine.BaseEventInfo e)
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
					// The third argument is always true here, unlike the card-detail steps, which
					// tie it to whether the text is empty.
					TutorialController.Instance. SetActis( m_Event. Text, m_Event. PrevTextClear, true);
					// The lock is held through the whole Actis wait and released only in the End
					// branch.
					OperationControllerBase.Instance. HandLockLarge( true);
					// A plain SetCursor is used here, not a tracking cursor tied to a GameObject.
					TutorialController.Instance. SetCursor( TutorialResource.ERes. CemeteryButton);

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
					// This is the only place the lock taken in Start is released.
					OperationControllerBase.Instance. HandLockRelease();

					return true;
				}
			}

			return false;
		}
	}
}
