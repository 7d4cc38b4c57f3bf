/*
 * Tutorial battle step that brings the tutorial layer to the front, shows its text and opens the
 * card detail view for the card whose ID is in Param1, at level 1. The open is wrapped by setting
 * the card-detail lock flag to true just before Open and back to false right after. The close lock
 * is left set, to be cleared by the close step. The step then waits for IsEnd and finishes; it
 * finishes at once if the game phase is End.
 */
namespace Battle
{
	using Battle.Server;
	using Alralin.Modules.StaticData.Data;

	public class TutorialEventCardDetailOpen : BaseBattleAction
	{
		private enum EDirectionState
		{
			Start,

			Actis,

			End,
		}
		private EDirectionState m_DirectionState;
		private TutorialDefine.BaseEventInfo m_Event;

		public TutorialEventCardDetailOpen( TutorialDefine.BaseEventInfo e)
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
					var parent = TutorialController.Instance. transform;
					// Making the tutorial object its parent's last child draws it above its
					// siblings; the close step later moves it back to index 0.
					parent. SetSiblingIndex( parent. parent. childCount - 1);

					// アクティス表示
					TutorialController.Instance. SetActis( m_Event. Text, m_Event. PrevTextClear, m_Event. Text != string. Empty);

					// 詳細UIのロック解除
					var cardInfo = General.BaseCardInfoDB. GetInfo( new CardID(( uint)m_Event. Param1, false));
					// The looked-up base info is cast directly to Card, so a Param1 whose entry is
					// not a Card throws InvalidCastException.
					var card = ( Card)cardInfo;
					var info = new CardInfo();
					info. SetBaseCardInfo( card);
					info. SetLv( 1);

					// Setting the flag to true just before Open and back to false right after
					// means only this call sees the detail function as enabled.
					FunctionLockController.Instance. CardDetail = true;

					var detail = BattleObjects. Get < CardDetailController>( EObject. CardDetail);
					// The close lock set here stays until the close step sets it back to false
					// before calling Close.
					detail. SetIsCloseLock( true);
					detail. Open( info, 1);

					// 詳細UIロック
					FunctionLockController.Instance. CardDetail = false;

					m_DirectionState = EDirectionState.Actis;
					break;
				}
				case EDirectionState.Actis :
				{
					// The step moves on only when the tutorial controller reports the current text
					// has ended.
					if ( TutorialController.Instance. IsEnd())
					{
						m_DirectionState = EDirectionState.End;
					}
					break;
				}
				case EDirectionState.End :
				{
					return true;
				}
			}

			return false;
		}
	}
}
