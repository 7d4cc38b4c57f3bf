/*
 * Plays out one attack the server has already resolved, either against the defending player or
 * against a blocking unit, and then applies the server's results to the units and players. Entry
 * finds the attacking and defending players, Exec advances Direction once per call until it
 * returns true, and Leave writes the final player parameters. Direction starts one field animation
 * and then waits on three flags: m_Direction, cleared by DirectionEnd, and the two damage flags,
 * set by PlayerHit and cleared by the life-change callbacks.
 */
namespace Battle
{
	public class BattleActionUnitBattle : BaseBattleAction
	{
		enum EDirectionState
		{
			Start,
			Direction,
			BPWait,
			End,
		}

		/// <summary>
		/// Threshold used by the BPWait state before the action reports completion.
		/// </summary>
		static readonly float BPTime = 0.5f;

		EDirectionState m_DirectionState;
		Server.ActionInfoUnitBattle m_Info;

        PlayerController m_AtkPlayer;
        PlayerController m_DefPlayer;
        /// <summary>
        /// True while the attacking player's life-change animation started by PlayerHit is still
        /// running.
        /// </summary>
        bool m_DamageDirectionAtk = false;
        bool m_DamageDirectionDef = false;
        /// <summary>
        /// Raised when the field animation starts and cleared only by DirectionEnd, which the field
        /// calls when that animation ends.
        /// </summary>
        bool m_Direction = false;

		float m_BpTimer;

		public BattleActionUnitBattle( Server.ActionInfoUnitBattle info )
		{
			m_Info = info;
		}

		protected override bool Entry()
		{
			SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();

            // The attacker's index from the server is compared with the local player's, so
            // GetPlayer(true) is the attacker only when the local player is attacking.
            bool self = BattleContext.Instance.PlayerSelf.PlayerInfo.Index == m_Info.AttackPlayerIndex;
            m_AtkPlayer = BattleContext.Instance.GetPlayer( self );
            m_DefPlayer = BattleContext.Instance.GetPlayer( !self );

			m_DirectionState = EDirectionState.Start;

			return true;
        }

        protected override bool Exec()
		{
			return Direction();
		}

		protected override bool Leave()
		{
            // Runs after Exec completes, so the player parameters change only once every animation
            // has finished.
            m_AtkPlayer.ParameterUpdate( m_Info.AtkPlayer );
            m_DefPlayer.ParameterUpdate( m_Info.BlockPlayerInfo );

			return true;
		}

		bool Direction()
		{
			switch ( m_DirectionState )
			{
				case EDirectionState.Start:
				{
					SelfHandWindowSwitchController switchController = BattleObjects.Get<SelfHandWindowSwitchController>( EObject.SelfHandWindowSwitchController );
					switchController.LargeToNormal();

					SelfFieldController field = (SelfFieldController)BattleContext.Instance.GetPlayer( true ).Field;
                    m_Direction = true;

					// A block unit index of -1 means the attack was not blocked and hits the
					// player directly.
					if ( m_Info.BlockUnitIndex == -1 )
					{
						//プレイヤーへのダメージ
                        if (m_Info.AfterAttackUnit == null)
                        {
                            // The attacking unit no longer exists after the attack, so the cancel
                            // animation is played with the original indexes instead of a hit.
                            field.ExecUnitBattleCancel(BattleContext.Instance.IsSelfTurn(), m_Info.AttackUnitIndex, m_Info.BlockUnitIndex, DirectionEnd, true);
                        }
                        else
						{
							// PlayerHit is passed for the moment of impact and DirectionEnd for
							// completion.
							field.ExecAttackPlayer( BattleContext.Instance.IsSelfTurn(), m_Info.AttackUnitIndex, PlayerHit, DirectionEnd );
						}
					}
					else
					{
						//ユニットへのダメージ
                        if (m_Info.AfterAttackUnit == null || m_Info.AfterBlockUnit == null)
						{
							//どちらかがDestroyで無くなっているのでキャンセル演出に飛ばす
							int atackIndex = m_Info.AfterAttackUnit == null ? -1 : m_Info.AfterAttackUnit.Index;
							// Example: if only the blocker was destroyed, the cancel animation
							// gets the attacker's index and -1 for the blocker.
							int blockIndex = m_Info.AfterBlockUnit == null ? -1 : m_Info.AfterBlockUnit.Index;
							field.ExecUnitBattleCancel( BattleContext.Instance.IsSelfTurn(), atackIndex, blockIndex, DirectionEnd, true );
						}
						else
						{
							field.ExecUnitBattle( BattleContext.Instance.IsSelfTurn(), m_Info.AttackUnitIndex, m_Info.BlockUnitIndex, DirectionEnd );
                        }
					}
                    m_DirectionState = EDirectionState.Direction;
					break;
				}
				case EDirectionState.Direction:
				{
					// Moves on only when the field animation and both life-change animations have
					// all reported completion.
					if ( !m_DamageDirectionAtk && !m_DamageDirectionDef && !m_Direction )
					{
						m_BpTimer = BPTime;
						m_DirectionState = EDirectionState.BPWait;
					}
					break;
				}
                case EDirectionState.BPWait:
                {
                    m_BpTimer += UnityEngine.Time.deltaTime;
                    if (m_BpTimer > BPTime)
                    {
                        m_DirectionState = EDirectionState.End;
                    }
                    break;
                }
                case EDirectionState.End:
				{
					return true;
				}
			}
			return false;
		}

        void PlayerHit()
        {
            // A life animation starts only for a player whose shown LP differs from the server's
            // result, so an attack that deals no damage raises neither flag.
            if ( m_AtkPlayer.PlayerInfo.Lp != m_Info.AtkPlayer.Lp )
            {
                m_DamageDirectionAtk = true;
                m_AtkPlayer.OnLifeChange( m_Info.AtkPlayer.Lp, true, AtkPlayerDamageEnd );
            }
            if ( m_DefPlayer.PlayerInfo.Lp != m_Info.BlockPlayerInfo.Lp )
            {
                m_DamageDirectionDef = true;
                m_DefPlayer.OnLifeChange( m_Info.BlockPlayerInfo.Lp, true, DefPlayerDamageEnd );
            }
        }

        void AtkPlayerDamageEnd()
        {
            m_DamageDirectionAtk = false;
        }

        void DefPlayerDamageEnd()
        {
            m_DamageDirectionDef = false;
        }

        void DirectionEnd()
        {
            // Units are looked up by their original indexes, and each update is skipped when the
            // unit controller or the server's after-battle info is missing, as for a destroyed
            // unit.
            Unit atk = m_AtkPlayer.Field.GetUnitControllerFromIndex( m_Info.AttackUnitIndex );
            Unit def = m_DefPlayer.Field.GetUnitControllerFromIndex( m_Info.BlockUnitIndex );

            if ( atk != null && m_Info.AfterAttackUnit != null )
            {
                atk.ParameterUpdate( m_Info.AfterAttackUnit );
            }

            if ( def != null && m_Info.AfterBlockUnit != null )
            {
                def.ParameterUpdate( m_Info.AfterBlockUnit );
            }
            m_Direction = false;
        }
	}
}
