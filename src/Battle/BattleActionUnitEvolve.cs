/*
 * Plays a unit evolution. Entry finds the evolving player, converts the server's evolved unit into
 * a UnitInfo, and gets the evolve UI and the hand window. Exec then updates the hand and removes
 * any trigger card, shows the evolve UI with a voice, and plays the field effect and sound. After
 * waiting EffectWaitSec it swaps in the evolved unit and finally applies the player's parameters.
 */
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// 《ユニット進化演出
	/// </summary>
	public class BattleActionUnitEvolve : BaseBattleAction
	{
		//--------------------------------------------------------------------------

		private enum EDirectionState
		{
			Init,
			UI,
			Effect,
			EffectWait,
			End,
		}

		//--------------------------------------------------------------------------

		private Server.ActionInfoUnitEvolve m_Info;
		private PlayerController m_EvolvePlayer;
		private UnitInfo m_UnitInfo;

		private EvolveUIController m_Window;

		private SelfHandWindowSwitchController m_HandWindow;
		private EDirectionState m_EState;
		private float m_Count;
		/// <summary>
		/// Seconds between starting the field effect and replacing the unit.
		/// </summary>
		private static readonly float EffectWaitSec = 0.8f;
		
		//--------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleActionUnitEvolve( Server.ActionInfoUnitEvolve info )
		{
			m_Info = info;
		}

		//--------------------------------------------------------------------------

		protected override bool Entry()
		{
			// 操作ロック
			SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();

			//プレイヤー取得
			m_EvolvePlayer = SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer( SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.Index == m_Info.PlayerIndex );
			
			//進化先のユニット情報
			m_UnitInfo = new UnitInfo();
			m_UnitInfo.Convert( m_Info.EvolveUnit );

			//UI管理
			m_Window = BattleObjects.Get<EvolveUIController>( EObject.EvolveUI );
			m_HandWindow = BattleObjects.Get<SelfHandWindowSwitchController>( EObject.SelfHandWindowSwitchController );

			// リプレイの時は全カードが見れる状態のままにするために、カードをロックしたくない
			if ( m_EvolvePlayer.PlayerInfo.Index == SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.Index )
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

			m_EState = EDirectionState.Init;
			return true;
		}

		protected override bool Exec()
		{
			switch ( m_EState )
			{
				// In a replay, if the self player evolves while the hand window is animating, Init
				// returns false and retries on later calls without changing state.
				case EDirectionState.Init:
					// リプレイの時は全カードが見れる状態なので、カードが開いていたら閉じるまで待つ
					if ( SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY &&
						(m_EvolvePlayer.PlayerInfo.Index == SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.Index &&
						m_HandWindow.IsWindowAnimation() ) )
					{
						// 手札が開いたり閉じたりしていたらちょっとまつ
						return false;
					}
					// ユニットのパラメータを更新しておく
					m_EvolvePlayer.Hands.ParameterUpdate( m_Info.PlayerInfo.HandInfo );
					// -1 means there is no trigger card; any other value is the hand index to
					// remove.
					if ( m_Info.TriggerIndex != -1 )
					{
						//トリガーカードを消す
						m_EvolvePlayer.RemoveTriggerCard( m_Info.TriggerIndex );
					}
					// 進化モーション前に手札を閉じる
					BattleObjects.Get<SelfHandWindowSwitchController>( EObject.SelfHandWindowSwitchController ).LargeToNormal();
					

					//情報初期化
					m_Window.Initialize( m_UnitInfo );

					// 進化ボイス再生(開始)
					m_EvolvePlayer.PlayVoice( CharaVoiceManager.CueId.kUnitEvolvePlay );

					m_EState = EDirectionState.UI;
					break;

				case EDirectionState.UI:
					//情報画面終了待機
					if ( m_Window.IsEnd() )
					{
						m_EState = EDirectionState.Effect;
					}
					break;

				case EDirectionState.Effect:
					{
						// The counter is reset here, so each evolution waits the full time from
						// the start of the effect.
						m_Count = 0f;
						// 進化するユニットのエフェクトを再生
						m_EvolvePlayer.Field.PlayEvoluteEffect( m_Info.BaseUnitIndex );
						// 進化SE再生
						SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play( BattleSEManager.CueId.kUnitEvolvePlay );
						m_EState = EDirectionState.EffectWait;
					}
					break;
					
				case EDirectionState.EffectWait:
					{
						m_Count += Time.deltaTime;
						// The check is strictly greater than. With 0.02 s per call the count
						// reaches about 0.8 after 40 calls, and the unit evolves on the call where
						// it first passes 0.8, around call 40 or 41.
						if ( m_Count > EffectWaitSec )
						{
							// ユニット進化
							m_EvolvePlayer.Field.EvoluteUnit( m_UnitInfo, m_Info.BaseUnitIndex );
							m_EState = EDirectionState.End;
						}
					}
					break;


				case EDirectionState.End:
					//パラメータ更新
					m_EvolvePlayer.ParameterUpdate( m_Info.PlayerInfo );
					return true;
			}

			return false;
		}

		protected override bool Leave()
		{
			return true;
		}
	}
}
