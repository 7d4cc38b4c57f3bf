/*
 * Tutorial battle step that shows its text, lifts the close lock on the card detail view, closes
 * the view and turns the card-detail function lock to false. Exec runs the Start, Actis, End
 * sequence, waiting in Actis until the tutorial controller reports IsEnd. It finishes at once if
 * the game phase is End. At End it moves the tutorial controller to sibling index 0, undoing the
 * last-sibling move made by the open step. Leave hides the cursor when the event asks for it.
 */
namespace Battle
{
	using Battle.Server;

	public class TutorialEventCardDetailClose : BaseBattleAction
	{
		private enum EDirectionState
		{
			Start,

			Actis,

			End,
		}
		/// <summary>
		/// The field defaults to Start, so the first Exec runs the setup branch.
		/// </summary>
		private EDirectionState m_DirectionState;
		private TutorialDefine.BaseEventInfo m_Event;

		public TutorialEventCardDetailClose( TutorialDefine.BaseEventInfo e)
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
					// The third argument is true only when the event has non-empty text.
					TutorialController.Instance. SetActis( m_Event. Text, m_Event. PrevTextClear, m_Event. Text != string. Empty);

					var detail = BattleObjects. Get < CardDetailController>( EObject. CardDetail);
					// The lock must be cleared before Close, because the open step set it to true.
					detail. SetIsCloseLock( false);
					detail. Close();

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
				case EDirectionState.End :
				{
					var parent = TutorialController.Instance. transform;
					// Index 0 puts the tutorial object first among its siblings, so later siblings
					// draw over it.
					parent. SetSiblingIndex( 0);

					return true;
				}
			}

			// Returning false keeps this action running, and Direction is called again on the next
			// Exec.
			return false;
		}
	}
}
