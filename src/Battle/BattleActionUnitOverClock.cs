/*
 * Shows a unit's overclock. Entry locks operation and finds the unit by index on the acting
 * player's field, ending at once if there is none. Exec plays ACTIS and a voice for the self
 * player's units, a summon-only effect, the clock-up sound and the info window. It then waits
 * DirectionWait seconds and applies the server's unit parameters.
 */
using UnityEngine;
using Battle.Server;

namespace Battle
{
	/// <summary>
	/// 《オーバークロック演出クラス
	/// </summary>
	public class BattleActionUnitOverClock : BaseBattleAction
	{
		//--------------------------------------------------------------------------

		private enum EDirectionState
		{
			Start,
			Direction,
			End,
		}

		//--------------------------------------------------------------------------

		private EDirectionState m_DirectionState;

		private Battle.Server.ActionInfoUnitOverClock m_Info;
		private float m_DirectionCount;
		private static readonly float DirectionWait = 0.5f;
		private Unit m_Unit;

		//--------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleActionUnitOverClock( Battle.Server.ActionInfoUnitOverClock info )
		{
			m_Info = info;
		}

		//--------------------------------------------------------------------------

		protected override bool Entry()
		{
			SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();
			
			bool isPlayerSelf = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.Index == m_Info.PlayerIndex;
			PlayerController player = SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer( isPlayerSelf );
			
			// オーバークロックするユニットを取得
			m_Unit = player.Field.GetUnitControllerFromIndex( m_Info.UnitIndex );
			// A missing unit is only logged, and StateChange to End ends the action without
			// running the direction.
			if( m_Unit == null )
			{
				Debug.Log( "オーバークロックするユニットが見つからない:index " + m_Info.UnitIndex.ToString() );
				StateChange( ActionState.End );
				return true;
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
				case EDirectionState.Start:
					//自分のユニットの時だけACTISとセリフを出す
					if( m_Unit.IsSelfUnit )
					{
						//発生タイミングに応じたACTIS表示を行う
						if( m_Info.Timing == ActionInfoUnitOverClock.Label.Battle )
						{
							// アクティス再生
							SingletonMonoBehaviour<ActisWindowController>.Instance.Play( ActisWindowController.Timing.OverClock );
						}
						else if( m_Info.Timing == ActionInfoUnitOverClock.Label.Summons )
						{
							// アクティス再生
							SingletonMonoBehaviour<ActisWindowController>.Instance.Play( ActisWindowController.Timing.OverClockSummons );
						}

						//自分の時だけセリフを出す
						BattleContext.Instance.PlayerSelf.PlayVoice( CharaVoiceManager.CueId.kOverClock );
					}
					// The summon-only effect plays for either player's unit.
					if( m_Info.Timing == ActionInfoUnitOverClock.Label.Summons )
					{
						// オーバークロック召喚時専用演出だけ行う
						m_Unit.GetComponent<UnitViewController>().PlayOverClockEffect();
					}

					//オーバークロックSE
					SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play( BattleSEManager.CueId.kUnitClockUp );
					// 情報ウインドウ再設定
					SingletonMonoBehaviour<BpInfoManager>.Instance.SetWindow( m_Unit, BpInfoController.EWindowType.OverClock, m_Info.UnitInfo.Lv, 0 );
					
					m_DirectionCount = 0f;
					m_DirectionState = EDirectionState.Direction;
					break;

				case EDirectionState.Direction:
					// Example: with 0.0167 s per call, the count reaches about 0.49 after 29
					// calls. The next call brings it to about 0.507, which passes both checks, so
					// End is entered on that same call.
					if( m_DirectionCount< DirectionWait )
					{
						m_DirectionCount += Time.deltaTime;
					}
					if( m_DirectionCount >=DirectionWait )
					{
						m_DirectionState = EDirectionState.End;
					}
					break;

				case EDirectionState.End:
					//パラメータ更新
					m_Unit.ParameterUpdate( m_Info.UnitInfo );
					return true;
			}

			return false;
		}
	}
}
