/*
 * Sends one unit off the field: a voice line, then on the local player's turn the unit's entry
 * animation, then the field's evacuation animation. Callbacks drive the steps: AnimEnd moves to
 * Start, and DirectionEnd plays the withdrawal sound and moves to End. In End the unit's index is
 * removed and the field realigned, and Leave then applies the server's hand and graveyard info.
 */
namespace Battle
{
	public class BattleActionUnitEvacuation : BaseBattleAction
	{
		enum EDirectionState
		{
			EntryAnim,
			EntryAnimWait,
			Start,
			Direction,
			End,
		}

		EDirectionState m_DirectionState;
		Server.ActionInfoUnitEvacuation m_Info;
		PlayerController m_Player;

		public BattleActionUnitEvacuation( Server.ActionInfoUnitEvacuation info )
		{
			m_Info = info;
		}

		protected override bool Entry()
		{
			SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();

			bool self = ( BattleContext.Instance.PlayerSelf.PlayerInfo.Index == m_Info.PlayerIndex );
			// m_Player is the unit's owner, which may differ from the player whose turn it is.
			m_Player = BattleContext.Instance.GetPlayer( self );
			m_DirectionState = EDirectionState.EntryAnim;

			return true;
		}

		protected override bool Exec()
		{
			return Direction();
		}

		protected override bool Leave()
		{
			m_Player.Hands.ParameterUpdate( m_Info.HandInfo );
			m_Player.Cemetery.ParameterUpdate( m_Info.CemeteryInfo );
			return true;
		}

		bool Direction()
		{
			switch ( m_DirectionState )
			{
				case EDirectionState.EntryAnim:
				{
					m_Player.PlayVoice(CharaVoiceManager.CueId.kUnitWithdrawal);

					if ( BattleContext.Instance.IsSelfTurn() )
					{
						//目の前に出てから、送還Waitを始める
						Unit unit = m_Player.Field.GetUnitControllerFromIndex( m_Info.UnitIndex );
						unit.OnEntryEvacuation( AnimEnd );
						m_DirectionState = EDirectionState.EntryAnimWait;
					}
					else
					{
						//相手の場合はセットアップされる前に飛んじゃうのでそのまま送還waitを始める
						AnimEnd();
					}
					break;
				}
				case EDirectionState.EntryAnimWait:
				{
					break;
				}
				case EDirectionState.Start:
				{
					SelfFieldController field = (SelfFieldController)BattleContext.Instance.GetPlayer( true ).Field;

					// The field is told whose turn it is, not who owns the unit.
					field.ExecUnitEvacuation( BattleContext.Instance.IsSelfTurn(), m_Info.UnitIndex, DirectionEnd );
					m_DirectionState = EDirectionState.Direction;
					break;
				}
				case EDirectionState.Direction:
				{
					break;
				}
				case EDirectionState.End:
				{
					// Removal comes after the animation, so the unit stays visible while it
					// leaves.
					m_Player.Field.RemoveUnitIndex( m_Info.UnitIndex );
					m_Player.Field.AlignUnits(false);
					return true;
				}
			}
			return false;
		}

		void AnimEnd()
		{
			m_DirectionState = EDirectionState.Start;
		}

		void DirectionEnd()
		{
			SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play( BattleSEManager.CueId.kUnitWithdrawal, null );
			m_DirectionState = EDirectionState.End;
		}
	}
}
