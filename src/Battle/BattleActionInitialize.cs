/*
 * Prepares the battle start. Entry locks operation and the hand, copies the server's progress,
 * both players' turn values and their parameters into BattleContext, and finds the scene's
 * BattleInitializeTask. Exec then forwards to that task's Initialize on each call, so the action
 * finishes exactly when Initialize returns true.
 */
using UnityEngine;

namespace Battle
{
	/// <summary>
	/// 《初期化演出クラス
	/// </summary>
	public class BattleActionInitialize : BaseBattleAction
	{
		//--------------------------------------------------------------------------

		private Server.ActionInfoInitialize m_Info;
		private BattleInitializeTask m_Task;
		
		//--------------------------------------------------------------------------
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public BattleActionInitialize( Server.ActionInfoInitialize info )
		{
			m_Info = info;
		}

		//--------------------------------------------------------------------------

		protected override bool Entry()
		{
			SingletonMonoBehaviour<OperationControllerBase>.Instance.Lock();
			// Hand locking is separate from Lock, so both are set to keep the player out until
			// initialization ends.
			SingletonMonoBehaviour<OperationControllerBase>.Instance.HandLock( true );

			// リソース側に情報が移ったので、ここで一括に情報更新する。
			SingletonMonoBehaviour<BattleContext>.Instance.SetProgress( m_Info.ProgressInfo );
			SingletonMonoBehaviour<BattleContext>.Instance.UserDataSelf.Turn = m_Info.SelfPlayerInfo.Turn;
			SingletonMonoBehaviour<BattleContext>.Instance.UserDataOpponent.Turn = m_Info.OpponentPlayerInfo.Turn;
			// プレイヤー情報をパラメータ更新
			SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.ParameterUpdate( m_Info.SelfPlayerInfo );
			SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.ParameterUpdate( m_Info.OpponentPlayerInfo );

			m_Task = UnityEngine.Object.FindObjectOfType<BattleInitializeTask>();
			return true;
		}

		protected override bool Exec()
		{
			// m_Task is set in Entry, so Exec must not run before Entry.
			return m_Task.Initialize();
		}

		protected override bool Leave()
		{
			return true;
		}
	}
}
