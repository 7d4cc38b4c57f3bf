/// <summary>
/// バトルエントリー演出クラス
/// </summary>
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// Runs the battle opening as a state machine that Exec moves forward. It loads the background
	/// for the first player's agent, closes the loading window, and starts the BGM, the character
	/// voices and the turn-order direction. Then it shows the entry window and passes control to
	/// the mulligan through BattleInitializeTask.OnMulliganStart. Entry must run before Exec,
	/// because it caches every object the states use.
	/// </summary>
	public class BattleActionBattleEntry : BaseBattleAction
	{
		//--------------------------------------------------------------------------

		private enum EDirectionState
		{
			StageLoad,
			Start,
			StageCreate,
			FadeOut,
			Actis,
			ActisWait,
			End,
		}

		//--------------------------------------------------------------------------

		private EDirectionState m_DirectionState;

		/// <summary>
		/// Server data for this action. Entry copies its progress and both players' parameters into
		/// BattleContext before any direction starts.
		/// </summary>
		private Battle.Server.ActionInfoBattleEntry m_Info;
		
		private BattleInitializeTask m_InitializeTask;
		private BackGroundController m_BG;
		private BattleStartDirectionController m_StartDirection;
		private Animator m_WindowAnim;
		private bool m_IsActisEnd;
		
		//--------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleActionBattleEntry( Battle.Server.ActionInfoBattleEntry info )
		{
			m_Info = info;
		}

		//--------------------------------------------------------------------------

		protected override bool Entry()
		{
			// Player operation is locked for the whole entry sequence, and nothing in this class
			// unlocks it.
			SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();

			//情報更新
			SingletonMonoBehaviour<BattleContext>.Instance.SetProgress( m_Info.ProgressInfo );
			// プレイヤー情報をパラメータ更新
			SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.ParameterUpdate( m_Info.SelfPlayerInfo );
			SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.ParameterUpdate( m_Info.OpponentPlayerInfo );
			

			//演出管理
			m_WindowAnim = BattleObjects.Get<Animator>( EObject.BattleEntryWindow );

			//オブジェクト取得
			m_BG = BattleObjects.Get<BackGroundController>( EObject.BackGround );
			m_StartDirection = BattleObjects.Get<BattleStartDirectionController>( EObject.BattleStartDirection );

			//初期化タスク取得
			m_InitializeTask = UnityEngine.Object.FindObjectOfType<BattleInitializeTask>();

			//演出開始
			m_DirectionState = EDirectionState.StageLoad;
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
			// Each call handles one state. It returns false until the End state, which returns
			// true after destroying the window and starting the mulligan.
			switch( m_DirectionState )
			{
				case EDirectionState.StageLoad:
					{
						// 先行側のIndex
						bool firstPlayerIsSelf = ( SingletonMonoBehaviour<BattleContext>.Instance.UserDataSelf.Param.turn == Turn.First );
						// The agent of the player who moves first chooses the background. If the
						// self user's turn is First, that is the self player; otherwise it is the
						// opponent.
						int agentID = SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer( firstPlayerIsSelf ).PlayerInfo.AgentId;

						//全部ロード開始
						m_BG.Init( agentID );

						m_DirectionState = EDirectionState.Start;
					}
					break;

				// Waits across calls until the background started in StageLoad reports IsLoadEnd.
				// The state does not change before then.
				case EDirectionState.Start:
					{
						//ロード終了待ち
						if( m_BG.IsLoadEnd )
						{
							//ローディングウインドウ閉じる
							SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Close();

							//演出系初期化
							// 先行側のIndex
							bool firstPlayerIsSelf = ( SingletonMonoBehaviour<BattleContext>.Instance.UserDataSelf.Param.turn == Turn.First );
							// Computed again the same way as in StageLoad, because that case's
							// local variables are not kept between calls.
							int agentID = SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer( firstPlayerIsSelf ).PlayerInfo.AgentId;

							//BGM再生
							if(SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleMode != General.GameDataManager.eBattleMode.TUTORIAL)
							{
								SingletonMonoBehaviour<BGMController>.Instance.Play( agentID );
							}
							else
							{
								SingletonMonoBehaviour<BGMController>.Instance.Play( 0 );
							}

							//セリフ初期化
							SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer( true ).SetCharacter();
							// Both players get SetCharacter, self (true) and opponent (false),
							// before the start direction plays.
							SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer( false ).SetCharacter();

							//先行後攻演出
							BattleObjects.Get<TurnChangeUIController>( EObject.TurnChange ).Init();
							
							m_StartDirection.Init( agentID );
							// Init must come before Play. StageCreate then polls IsEnd on this
							// same controller.
							m_StartDirection.Play();
										
							//ステージ作成終了
							m_DirectionState = EDirectionState.StageCreate;
						}
					}
					break;

				case EDirectionState.StageCreate:
					{
						//演出終了待ち
						if( m_StartDirection.IsEnd() == true)
						{
							//演出全部破棄
							UnityEngine.Object.Destroy( m_StartDirection.gameObject );
							
							//ウインドウ動かす
							m_WindowAnim.gameObject.SetActive( true );
							// ACTISが再生される場合は起動SEを鳴らす
							if ( !SingletonMonoBehaviour<ActisWindowController>.Instance.IsNotPlay )
							{
								// The boot sound plays only when the ACTIS window controller
								// reports that it will play.
								SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play( BattleSEManager.CueId.kActisBoot );
							}

							// The flag is set here as well as in OnActisEnd. In this flow
							// ActisWait therefore sees it true and moves to End on its first call.
							m_IsActisEnd = true;
							//次へ
							m_DirectionState = EDirectionState.Actis;
						}
					}
					break;

				case EDirectionState.Actis:
					{
						//演出終了待ち
						if( UnityEx.IsAnimationEnd( m_WindowAnim ) )
						{
							m_WindowAnim.gameObject.SetActive( false );
							m_DirectionState = EDirectionState.ActisWait;
						}
					}
					break;
					
				case EDirectionState.ActisWait:
					{	// Actisで画面が遷移するのを待つ
						if ( m_IsActisEnd )
						{
 							m_DirectionState = EDirectionState.End;
						}
					}
					break;
					
				// The window is destroyed only here, after Actis has hidden it. OnMulliganStart
				// then begins the next phase, and the action completes.
				case EDirectionState.End:
					//ウインドウ削除
					UnityEngine.Object.Destroy( m_WindowAnim.gameObject );
					// マリガンスタート
					m_InitializeTask.OnMulliganStart();
					return true;
			}

			return false;
		}

		/// <summary>
		///  Actis再生終了時の処理
		/// </summary>
		private void OnActisEnd()
		{
			m_IsActisEnd = true;
		}
	}
}
