/*
 * Replay debug screen. Awake resets GameDataManager to a normal CPU battle with no replay data, or
 * shows m_Text if no GameDataManager exists. PlayBattle takes the log from m_Loader and switches
 * to replay mode using the battle mode from the log. It then resets both dummy players, assigns
 * turns from the log and loads BattleSetup.
 */
using Alralin.Modules.Managers;
using Alralin.Modules.Data.Enums;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;
using Battle;
using Battle.Dbg;
using Battle.Network;
using General;

public class ReplayDebugRootManager : MonoBehaviour
{
	private GameDataManager				m_DataManger;
	[SerializeField]
	private GameObject					m_Text = null;

	[SerializeField] 
	private BattleLogLoader				m_Loader = null;


	/// <summary>
	/// The reset runs on every load of this scene, so replay data from an earlier PlayBattle is
	/// cleared.
	/// </summary>
	private void Awake()
	{
		m_DataManger = GameObject.FindObjectOfType<GameDataManager>();
		if( null == m_DataManger )
		{
			if( null != m_Text )
			{
				m_Text.SetActive( true );
			}
			return;
		}

		SingletonMonoBehaviour<GameDataManager>.Instance.BattleData.ReplayData = null;
		SingletonMonoBehaviour<GameDataManager>.Instance.BattleData.BattlePlayerMode = BattleData.eBattlePlayerMode.BATTLE;
		SingletonMonoBehaviour<GameDataManager>.Instance.BattleMode = GameDataManager.eBattleMode.CPU;// 取り合えずバッツリ用のモードに
	}

	public void PlayBattle()
	{
		if(m_Loader.LogData == null) return;

		var data = m_Loader.LogData;
		if( null != data )
		{
			SingletonMonoBehaviour<GameDataManager>.Instance.BattleData.ReplayData = data;
			SingletonMonoBehaviour<GameDataManager>.Instance.BattleData.BattlePlayerMode = BattleData.eBattlePlayerMode.REPLAY;
			// The log stores the mode as a raw value, which is cast back to eBattleMode.
			SingletonMonoBehaviour<GameDataManager>.Instance.BattleMode = (GameDataManager.eBattleMode)data.InitParam.Mode;

			// 1人回しのデータ初期化
			var player = UnityEngine.Object.FindObjectOfType<SinglePlayDummyDataController>();
			player.InitializeSelf();
			player.InitializeOpponent();

			// ターン情報を初期化.
			var myTurn = (Turn)data.InitParam.MyTurn;
			// The opponent always gets the turn opposite to the logged player's turn. For example,
			// MyTurn First gives Second.
			var enemyTurn = myTurn == Battle.Turn.First ? Battle.Turn.Second : Turn.First;

			// ベース情報を更新
			var userDataInitParamSelf = SingletonMonoBehaviour<BattleUserDataController>.Instance.UserDataSelf.Param;
			userDataInitParamSelf.turn = myTurn;
			SingletonMonoBehaviour<BattleUserDataController>.Instance.UserDataSelf.Initialize(userDataInitParamSelf);
			var userDataInitParamOpponent = SingletonMonoBehaviour<BattleUserDataController>.Instance.UserDataOpponent.Param;
			userDataInitParamOpponent.turn = enemyTurn;
			SingletonMonoBehaviour<BattleUserDataController>.Instance.UserDataOpponent.Initialize(userDataInitParamOpponent);

			SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("BattleSetup")
				.Subscribe().AddTo(this);
		}
	} 

	public void ReturnBattleDebugRoot()
	{
		// Loads the scene directly through SceneManager rather than through AssetLoader.
		SceneManager.LoadScene( "BattleDebugRoot" );
	}
}
