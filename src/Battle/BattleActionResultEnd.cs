/// <summary>
/// リザルト終了演出クラス
/// </summary>
using UnityEngine;
using Battle.Server;
using General;

namespace Battle
{
	/// <summary>
	/// Shows the final win or lose screen and then leaves the battle. Exec walks through Wait,
	/// Result, ConfirmedResultWait and Fade, and Leave calls OnResultEnd to free data and choose
	/// the next scene. The result UI is fetched in the constructor, so it must exist when the
	/// action is created.
	/// </summary>
	public class BattleActionResultEnd : BaseBattleAction
	{
		//--------------------------------------------------------------------------

		private enum EDirectionState
		{
			Wait,
			Result,
			ConfirmedResultWait,
			Fade,
			End,
		}

		//--------------------------------------------------------------------------

		private EDirectionState m_eState;
		private Battle.Server.ActionInfoResultEnd m_Info;
		private ResultUIController m_Result;

		//--------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleActionResultEnd( Battle.Server.ActionInfoResultEnd info )
		{
			m_Info = info;
			m_Result = BattleObjects.Get<ResultUIController>( EObject.Result );
		}

		//--------------------------------------------------------------------------

		protected override bool Entry()
		{
			//操作ロック
			SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();

			m_eState = EDirectionState.Wait;
			return true;
		}

		protected override bool Exec()
		{
			switch ( m_eState )
			{
				case EDirectionState.Wait:
				{
					// Wait runs once. It starts the result UI and plays the matching sound; a
					// Result other than Win or Lose plays no sound.
					m_Result.OnStart( m_Info.Result );

					// バトル勝敗SE
					switch( m_Info.Result )
					{
						case Result.Win:
						    SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play( BattleSEManager.CueId.kGameSetWin );
							break;

						case Result.Lose:
						    SingletonMonoBehaviour<SEManager<BattleSEManager.CueId>>.Instance.Play( BattleSEManager.CueId.kGameSetLose );
							break;
					}
					m_eState = EDirectionState.Result;
				}
				break;

				case EDirectionState.Result:
				{
					if ( m_Result.IsEnd() )
					{
						m_eState = EDirectionState.ConfirmedResultWait;
					}
				}
				break;

				case EDirectionState.ConfirmedResultWait:
				{
					// Polled on each call: the fade does not start until the server's game state
					// reads End or EndDisConnect.
					if ( BattleServer.Instance.BattleInfo.ProgressInfo.GameState == EGamePhase.End  ||
						 BattleServer.Instance.BattleInfo.ProgressInfo.GameState == EGamePhase.EndDisConnect )
					{
						//フェード
						FadeManager.Instance.FadeOut( .2f );
						m_eState = EDirectionState.Fade;
					}
				}
				break;

				case EDirectionState.Fade:
				{
					if( SingletonMonoBehaviour<FadeManager>.Instance.IsFadeEnd() )
					{
						m_eState = EDirectionState.End;
						return true;
					}
				}
				break;
			}
			
			return false;
		}

		protected override bool Leave()
		{
			// Cleanup and scene selection happen when this action is left, not during Exec.
			OnResultEnd();
			return true;
		}

		public void OnResultEnd()
		{
			// カードキャッシュのみ開放
			Alralin.Modules.Managers.GameManager.Instance.Cleanup();
			Dortario.MageSDK.Utils.Singleton<Alralin.Modules.Game.GameModule>.Instance.CleanupCurrentGame();
			System.GC.Collect();

			// ===============================
			// 　シーン変更かリプレイステートに帰る。
			// ===============================
			//シーン変更
			if( BattleServer.Instance.BattleInfo.ProgressInfo.GameState == EGamePhase.EndDisConnect )
			{	// 切断の時はタイトルにもどる
				BattleSceneManager.Instance.LoadScene("Title");
			}	
			else if( GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.TUTORIAL )
			{	// チュートリアル
				BattleSceneManager.Instance.LoadScene( "Tutorial" );
			}
			else if ( GameDataManager.Instance.BattleData.BattlePlayerMode == General.BattleData.eBattlePlayerMode.REPLAY )
			{	// リプレイモードは、一旦OKの時にステートをもどすか、ReplayEndでステートを戻す。シーン遷移なしでリスタートできる
				// Replay mode loads no scene. Instead, OnReplayEnd on the replay menu controller
				// found in the scene takes over.
				UnityEngine.Object.FindObjectOfType<Battle.Replay.ReplayMenuController>().OnReplayEnd();
			}
			else if( GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.LOCAL_CPU )
			{	// ローカルのCPU戦はデバック表示でシーン遷移なしで続けられる

				// リプレイが終わったら対戦デバッグに戻る
				General.GameDataManager.Instance.BattleData.BattlePlayerMode = General.BattleData.eBattlePlayerMode.BATTLE;
				// シーン遷移先
				BattleSceneManager.Instance.LoadScene("BattleDebugRoot" );
			}
			else
			{	// 通常のバトルは通常どおりリザルト
				BattleSceneManager.Instance.LoadScene( "Result" );
			}
		}
	}
}
