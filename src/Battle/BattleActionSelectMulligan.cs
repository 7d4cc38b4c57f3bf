/*
 * Runs the self player's mulligan window. Start opens the window. Once it is open, WindowWait
 * applies the server's progress and library, clears the hand and draws the offered cards.
 * EffectWait does nothing until the draw effect's callback moves the state to End. End starts the
 * timer and enables the buttons; in a replay, the recorded mulligan command sets a timer watcher
 * that repeats the recorded choice.
 */
using UnityEngine;


namespace Battle
{
	public class BattleActionSelectMulligan : BaseBattleAction
	{
		//--------------------------------------------------------------------------

		private enum EDirectionState
		{
			Start,
			WindowWait,
			EffectWait,
			End,
		}

		//--------------------------------------------------------------------------

		private EDirectionState m_DirectionState;

		private Battle.Server.ActionInfoSelectMulligan m_Info;
		private MulliganViewController m_MulliganWindow;
		private PlayerController m_Player;

		//--------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleActionSelectMulligan( Battle.Server.ActionInfoSelectMulligan info )
		{
			m_Info = info;
		}

		//--------------------------------------------------------------------------

		protected override bool Entry()
		{
			// 自分のプレイヤー取得
			m_Player = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf;

			//マリガンウインドウ作成
			m_MulliganWindow = BattleObjects.Get<MulliganViewController>( EObject.MulliganWindow );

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
					m_MulliganWindow.StartMulligan();
					m_DirectionState = EDirectionState.WindowWait;
					break;

				case EDirectionState.WindowWait:
					if( m_MulliganWindow.IsOpen() )
					{
						// The buttons stay disabled while the cards are dealt, and End turns them
						// back on.
						m_MulliganWindow.SetButtonActive( false, false );
						// ここで情報更新
						SingletonMonoBehaviour<BattleContext>.Instance.SetProgress( m_Info.ProgressInfo );
						SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Library.ParameterUpdate( m_Info.Library );
						m_Player.Hands.Clear();

						SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();
						// CallBackEffectEnd is passed here, and it is the only thing that moves
						// the state out of EffectWait.
						m_MulliganWindow.DrawCards( m_Info.CardList, CallBackEffectEnd );
						m_MulliganWindow.SetPlayCardEffect( true );
						m_DirectionState = EDirectionState.EffectWait;
					}
					break;
					
				// Nothing happens in this state; it changes only through CallBackEffectEnd.
				case EDirectionState.EffectWait:
					break;
					
				case EDirectionState.End:
					bool isReplay = ( SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY );
					bool isSkip = false;
					
					if ( isReplay )
					{   // リプレイの時は早送りに対応
						// The cast assumes the operation controller is the replay type whenever
						// the battle mode is REPLAY.
						OperationControllerReplay opr = (OperationControllerReplay)SingletonMonoBehaviour<OperationControllerBase>.Instance;
						isSkip = opr.Menu.IsSkip;
					}

					m_MulliganWindow.TimerStart();
					m_MulliganWindow.SetButtonActive( true, isSkip );
					if( isReplay )
					{	// リプレイなら結果まで見ずにマリガンの思考をなぞるのでタイマーをセットする
						OperationControllerReplay opr = (OperationControllerReplay)SingletonMonoBehaviour<OperationControllerBase>.Instance;

						BattleLogData.LogDataCommands.LogDataCommand com = opr.GetCommnad( Battle.Replay.CommandData.Timing.Mulligan, m_Player.PlayerInfo.Index );  
						if( com != null )
						{
							// When Parameters[0] is 1, a redraw is replayed after com.Time. Any
							// other value sets EndSelfMulligan as the watcher with com.Time, which
							// is 0 in the no-draw case.
							if(com.Parameters[0] == 1)
							{
								//ReDraw
								m_MulliganWindow.Timer.SetWatcher(com.Time, false, m_MulliganWindow.ReDraw );
							}
							else if(com.Time == 0)
							{
								//No Draw
								m_MulliganWindow.Timer.SetWatcher(com.Time, true, m_MulliganWindow.EndSelfMulligan );
							}
							else
							{
								// 一応マリガンを送らずプレイを終了した場合の処理いれておく
								m_MulliganWindow.Timer.SetWatcher(com.Time, true, m_MulliganWindow.EndSelfMulligan );
							}
						}
						else
						{
							// 万が一データがなかったら切断扱いにしてマリガンを終了する
							opr.DisConnectionCommand();
							// With no recorded command, a disconnection command is issued and the
							// mulligan ends with a zero-time watcher.
							m_MulliganWindow.Timer.SetWatcher(0, true, m_MulliganWindow.EndSelfMulligan );
						}
					}
					// End returns true on its first call, so the action finishes right after the
					// timer and the watcher are set.
					return true;
			}

			return false;
		}

		// 演出終了
		void CallBackEffectEnd()
		{
			// Turns the card effect flag off and releases EffectWait.
			m_MulliganWindow.SetPlayCardEffect( false );
			m_DirectionState = EDirectionState.End;
		}
	}
}
