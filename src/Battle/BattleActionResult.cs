/*
 * Plays the end-of-battle result. Entry locks operation, applies the final progress and player
 * parameters, stops the turn timer and moves the turn-end task to its result state. Exec first
 * stops the BGM and chooses the sound and ACTIS by result type. It then waits for the result setup
 * UI and the ACTIS window to finish. A disconnection instead shows a result dialog and waits for
 * it to close.
 */
using UnityEngine;
using Battle.Replay;
using Battle.Server;
using General;

namespace Battle
{
	public class BattleActionResult : BaseBattleAction
	{
		//--------------------------------------------------------------------------

		private enum EDirectionState
		{
			Wait,
			EndType,
			DisConnection,
			End,
		}

		//--------------------------------------------------------------------------

		private EDirectionState m_eState;
		private Battle.Server.ActionInfoResult m_Info;
		/// <summary>
		/// Both lookups run in the constructor. The turn-end task and the result setup UI must
		/// therefore exist when this action is created, before Entry runs.
		/// </summary>
		private BattleTurnEndPhaseTask m_EndTask;

		//--------------------------------------------------------------------------

		private ResultSetupUIController m_ResultSetup;
		private ActisWindowController m_Actis;
		private DialogController m_Dialog;
		
		//--------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleActionResult( Battle.Server.ActionInfoResult info )
		{
			m_Info = info;
			//ターン終了Task
			m_EndTask = UnityEngine.Object.FindObjectOfType<BattleTurnEndPhaseTask>();
			m_ResultSetup = BattleObjects.Get<ResultSetupUIController>( EObject.ResultSetup );
		}

		//--------------------------------------------------------------------------

		protected override bool Entry()
		{
			// 操作権なくす
			SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();

			//情報更新
			SingletonMonoBehaviour<BattleContext>.Instance.SetProgress( m_Info.ProgressInfo );
			// プレイヤー情報をパラメータ更新
			SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.ParameterUpdate( m_Info.PlayerInfo );
			SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.ParameterUpdate( m_Info.OpponentPlayerInfo );

			// 演出管理
			m_Actis = SingletonMonoBehaviour<ActisWindowController>.Instance;

			m_eState = EDirectionState.Wait;

			// ターン終了タスクを終了状態に遷移させる
			SingletonMonoBehaviour<UITurnEndChecker>.Instance.OnTimerStop();
			// The timer is stopped before the turn-end task switches to its result state.
			m_EndTask.ToReslt();

			return true;
		}

		protected override bool Exec()
		{
			switch( m_eState )
			{
				// This state runs only once, because it always leaves Wait, either to EndType or
				// to DisConnection.
				case EDirectionState.Wait:
					//BGM止める
					SingletonMonoBehaviour<BGMController>.Instance.Stop();

					switch( m_Info.Type )
					{
						//KO
						case ResultType.KO:
							//SE
							SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play( BattleSEManager.CueId.kGameSetKO );
							//ACTIS
							if( m_Info.Result == Result.Win )
							{
								m_Actis.Play( ActisWindowController.Timing.KO_Win );
							}
							else
							{
								m_Actis.Play( ActisWindowController.Timing.KO_Lose );
							}
							break;

						//決着
						case ResultType.RoundLimit:
							//SE
							SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play( BattleSEManager.CueId.kTurnChange );
						break;

							//降参
							case ResultType.Surrender:
							{
							if( m_Info.Result == Result.Win )
							{
								m_Actis.Play( ActisWindowController.Timing.KO_Win );
							}
							else
							{
								m_Actis.Play( ActisWindowController.Timing.KO_Lose );
							}
							}
							break;

						//トリガーKO
						case ResultType.TriggerKO:
							break;

						//ダブルKO
						case ResultType.DoubleKO:
							//SE없음
							m_Actis.Play( ActisWindowController.Timing.KO_Lose );
							break;

						//タイムオーバー
						case ResultType.TimeOver:
							break;

						// Returning here skips m_ResultSetup.OnStart, so a disconnection shows
						// only the dialog and never the result setup UI.
						case ResultType.DisConnection:
							{
								// DisConnectionの時はここで結果ダイアログ
								// 切断側の勝敗なのでResult.Loseだと相手が負けることになる
								m_Dialog = BattleObjects.Get<DialogController>( EObject.DialogWindow );
								m_Dialog.SetResult( m_Info.Result );
								m_eState = EDirectionState.DisConnection;
								return false;
							}
					}

					//終了演出表示
					m_ResultSetup.OnStart( m_Info.Type );
					m_eState = EDirectionState.EndType;
					break;

				case EDirectionState.EndType:
					//演出終了待ち
					if( m_ResultSetup.IsEnd() && !m_Actis.IsPlay() )
					{
						m_eState = EDirectionState.End;
						return true;
					}
					break;
				case EDirectionState.DisConnection:
					//ダイアログ終了待ち
					if ( m_Dialog.IsEnd() )
					{
						m_eState = EDirectionState.End;
						return true;
					}
					break;
			}
			return false;
		}

		protected override bool Leave()
		{
			return true;
		}
	}
}
