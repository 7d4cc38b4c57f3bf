/*
 * Tutorial battle step that shows its text, sets FunctionLockController.CardDetail to false, then
 * waits until the tutorial controller reports IsEnd. It finishes at once if the game phase is End,
 * and it hides the cursor on Leave when CursorClear is set.
 */
namespace Battle
{
	using Battle.Server;
	using Alralin.Modules.StaticData.Data;

	public class TutorialEventCardDetailOff : BaseBattleAction
	{
		private enum EDirectionState
		{
			Start,

			Actis,

			End,
		}
		private EDirectionState m_DirectionState;
		private TutorialDefine.BaseEventInfo m_Event;

		public TutorialEventCardDetailOff( TutorialDefine.BaseEventInfo e)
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
					// The third argument is true only when the event text is not empty.
					TutorialController.Instance. SetActis( m_Event. Text, m_Event. PrevTextClear, m_Event. Text != string. Empty);

					// Unlike the close step, this changes only the lock flag and does not touch
					// the detail view.
					FunctionLockController.Instance. CardDetail = false;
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
				// Nothing is undone at the end, so the flag keeps its false value after the step
				// finishes.
				case EDirectionState.End :
				{
					return true;
				}
			}

			return false;
		}
	}
}
