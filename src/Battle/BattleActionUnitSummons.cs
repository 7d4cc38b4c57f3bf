/*
 * Summons a unit onto a field. Entry chooses the summoning player and the hand window and sets the
 * locks. Exec converts the server's unit data, adds the unit, starts the card-to-unit direction,
 * removes any trigger card and plays the voice. Once the direction ends, it plays the sound and
 * summon animation and applies the player parameters. It finishes only after both DirectionWait
 * and the card-flip callback.
 */
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// 《ユニット召喚演出
	/// </summary>
	public class BattleActionUnitSummons : BaseBattleAction
	{
		//--------------------------------------------------------------------------

		private enum EDirectionState
		{
			Start,
			CardToModel,
			Direction,
			End,
		}

		//--------------------------------------------------------------------------

		private EDirectionState m_DirectionState;
		private Battle.Server.ActionInfoUnitSummons m_Info;
		private PlayerController m_SummonsPlayer;

		private Unit m_Unit;
		private UnitFromCardController m_SummonsDirection;
		private SelfHandWindowSwitchController m_HandWindow;
		
		private float m_DirectionCount;
		private static readonly float DirectionWait = 0.5f;
		/// <summary>
		/// Set by ToUnitEffectEndCallBack. The Direction state cannot finish while this flag is
		/// false.
		/// </summary>
		private bool m_IsToUnitEffectEnd = false;	// カードをめくる演出が終わったかどうかのフラグ

		//--------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleActionUnitSummons( Battle.Server.ActionInfoUnitSummons info )
		{
			m_Info = info;
		}

		//--------------------------------------------------------------------------

		protected override bool Entry()
		{
			// プレイヤー取得
			bool isSelf = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.Index == m_Info.PlayerIndex;
			m_SummonsPlayer = SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer( isSelf );

			m_HandWindow = BattleObjects.Get<SelfHandWindowSwitchController>( EObject.SelfHandWindowSwitchController );

			// リプレイの時は全カードが見れる状態のままにするために、カードをロックしたくない
			if ( m_SummonsPlayer.PlayerInfo.Index == SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.Index )
			{
				if ( SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY )
				{
					SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLockLarge( true );
				}
				else
				{
					SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();
				}
			}
			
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

		// ---------- private methods ---------- //

		private bool Direction()
		{
			switch( m_DirectionState )
			{
				// In a replay, a self summon waits here while the hand window animates, returning
				// false without changing state.
				case EDirectionState.Start:
					// リプレイの時は全カードが見れる状態なので、カードが開いていたら閉じるまで待つ
					if ( SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY &&
						(m_SummonsPlayer.PlayerInfo.Index == SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.Index &&
						m_HandWindow.IsWindowAnimation() ) )
					{
						// 手札が開いたり閉じたりしていたらちょっとまつ
						return false;
					}

					//ユニット情報コンバート
					UnitInfo unitInfo = new UnitInfo();
					unitInfo.Convert( m_Info.UnitInfo );

					//ユニット作成
					m_Unit = m_SummonsPlayer.Field.AddUnit( unitInfo );
					// The flag is false by the time DirectionStart runs, so only the callback can
					// release the Direction state.
					m_IsToUnitEffectEnd = true;	// どちらの演出がスキップされてもタイミングに影響がでないようにここでtrueを設定し
												// ToUnitEffectEndCallBack()で設定する
					m_IsToUnitEffectEnd = false;

					// カードからユニットエフェクトがついた演出作成
					m_SummonsDirection = BattleObjects.Get<UnitFromCardController>( EObject.UnitfromCard );
					// Completion is tracked in two ways: CardToModel polls IsEnd, while Direction
					// waits for the callback to set m_IsToUnitEffectEnd.
					m_SummonsDirection.DirectionStart( m_Unit, ToUnitEffectEndCallBack );
					
					//トリガーカードを消す
					if( m_Info.TriggerIndex != -1 )
					{
						m_SummonsPlayer.RemoveTriggerCard(m_Info.TriggerIndex );
					}
					
					//セリフを出す
					m_SummonsPlayer.PlayVoice( CharaVoiceManager.CueId.kUnitPlay );
					
					m_DirectionState = EDirectionState.CardToModel;
					break;

				case EDirectionState.CardToModel:
					// A null direction is treated as finished, so the unit still gets its sound,
					// animation and parameters.
					if( m_SummonsDirection == null || m_SummonsDirection.IsEnd() )
					{
						if( m_SummonsDirection != null )
						{
							m_SummonsDirection.Hide();
						}

						//場に出るSE
						SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play( BattleSEManager.CueId.kUnitPlay );
						
						//召喚アニメーション
						m_Unit.SummonsAnimation();
						
						//パラメータ更新
						m_SummonsPlayer.ParameterUpdate( m_Info.PlayerInfo );
						
						m_DirectionCount = 0f;
						m_DirectionState = EDirectionState.Direction;
					}
					break;
					
				case EDirectionState.Direction:
					if( m_DirectionCount< DirectionWait )
					{
						m_DirectionCount += Time.deltaTime;
					}
					// Both the 0.5-second wait and the callback are required; if the callback
					// never runs, this state never reaches End.
					if( m_DirectionCount >=DirectionWait && m_IsToUnitEffectEnd )	// カードをめくる演出が終わるまで待つ
					{
						m_DirectionState = EDirectionState.End;
					}
					break;
					
				case EDirectionState.End:
					return true;
			}
			
			return false;
		}

		// カードをめくる演出が終わったので考えられるようになる
		private void ToUnitEffectEndCallBack()
		{
			// Lets the Direction state advance once its timer has also run out.
			m_IsToUnitEffectEnd = true;
		}
	}
}
