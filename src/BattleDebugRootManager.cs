/*
 * Debug menu for starting battles. Start fetches the GameDataManager singleton and, if there is
 * none, shows m_Text and does nothing more. Otherwise Init runs as a coroutine. It collects the
 * button images under four canvas roots, applies default selections and loads resources. It then
 * fills the user info texts and sets m_IsInit. The Select* methods are button handlers. They store
 * the chosen deck, turn, CPU and card data source, and grey out every button except the chosen
 * one. SelectTutorial, SelectCPUMatch and SelectScene set up battle state and load the next scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;
using Battle;
using Battle.Network;
using Alralin.Modules.Managers;
using Alralin.Modules.Data.Enums;
using General;

public class BattleDebugRootManager : MonoBehaviour
{
	/// <summary>
	/// SelectScene casts its int argument to this enum, so DeckEdit is 0, RankMatch is 1 and
	/// CasualMatch is 2.
	/// </summary>
	public enum DScene
	{
		DeckEdit,
		RankMatch,
		CasualMatch,
	}
	
	/// <summary>
	/// Init looks these roots up with GameObject.Find. The position of a child button under its
	/// root becomes the index that the matching Select method compares against.
	/// </summary>
	static readonly string ObjPath_DeckButtonRoot = "Canvas/DeckButtons";
	static readonly string ObjPath_TurnButtonRoot = "Canvas/TurnButtons";
	static readonly string ObjPath_CPUButtonRoot = "Canvas/CPUButtons";
	static readonly string ObjPath_CardDataButtonRoot = "Canvas/CardDataButtons";
	static readonly string ObjPath_UserDataRoot = "Canvas/UserData";

	private GameDataManager				m_DataManger;
	[SerializeField]
	private GameObject					m_Text = null;
	[SerializeField]
	private Image						m_Mask = null;

	private List<Image> 				m_DeckButtons = new List<Image>();
	private List<Image> 				m_TurnButtons = new List<Image>();
	private List<Image> 				m_CPUButtons = new List<Image>();
	private List<Image> 				m_CardDataButtons = new List<Image>();
	/// <summary>
	/// Value 2 means a random turn. SelectCPUMatch replaces it with a random 0 or 1, and any other
	/// value is cast straight to Battle.Turn.
	/// </summary>
	private int							m_Turn = 0;
	/// <summary>
	/// Value 0 means a random CPU. SelectCPUMatch replaces it with a value from 1 to 7.
	/// </summary>
	private int							m_CPU = 0;
	private bool						m_IsLocalData = false;
	/// <summary>
	/// Set only at the end of Init, after resources and user data are loaded. SelectGameMode
	/// ignores calls until then.
	/// </summary>
	private bool						m_IsInit = false;

	/// <summary>
	/// When no GameDataManager exists, Init never runs. The button lists stay empty and m_IsInit
	/// stays false, so no battle can be started.
	/// </summary>
	private void Start()
	{
		m_DataManger = SingletonMonoBehaviour<GameDataManager>.Instance;
		if( null == m_DataManger )
		{
			if( null != m_Text )
			{
				m_Text.SetActive( true );
			}
			return;
		}
		StartCoroutine( Init() );
	}

	/// <summary>
	/// The mask is shown while loading. SelectScene returns early while it is active, which blocks
	/// scene changes until Init hides it.
	/// </summary>
	private IEnumerator Init()
	{
		//-------------------
		if(m_Mask != null) m_Mask.gameObject.SetActive(true);

		GameManager.Instance.SetSource(DataSource.Mage);

		//-------------------
		// ボタン情報
		{
			Transform root = GameObject.Find( ObjPath_DeckButtonRoot ).transform;
			foreach( Transform child in root )
			{
				// Only children with a Button component are collected, so other children do not
				// shift the indices.
				if( child.GetComponent<Button>() )
				{
					m_DeckButtons.Add( child.GetComponent<Image>() );
				}
			}
		}
		{
			Transform root = GameObject.Find( ObjPath_TurnButtonRoot ).transform;
			foreach( Transform child in root )
			{
				if( child.GetComponent<Button>() )
				{
					m_TurnButtons.Add( child.GetComponent<Image>() );
				}
			}
		}
		{
			Transform root = GameObject.Find( ObjPath_CPUButtonRoot ).transform;
			foreach( Transform child in root )
			{
				if( child.GetComponent<Button>() )
				{
					m_CPUButtons.Add( child.GetComponent<Image>() );
				}
			}
		}
		{
			Transform root = GameObject.Find( ObjPath_CardDataButtonRoot ).transform;
			foreach( Transform child in root )
			{
				if( child.GetComponent<Button>() )
				{
					m_CardDataButtons.Add( child.GetComponent<Image>() );
				}
			}
		}
		// Highlights the first deck, turn and CPU button, and selects the non-local card data
		// source by default.
		SelectDeck( 0 );
		SelectTurn( 0 );
		SelectCPU( 0 );
		SelectCardData( false );

		//-------------------
		// サーバデータ読み込み
		yield return StartCoroutine( GeneralSystemDataManager.Instance.LoadResource() );

		//-------------------
		// ユーザー情報
		{
			// This runs after LoadResource finishes, so the user and server values it reads are
			// already loaded. Each child is looked up by its exact name.
			Transform root = GameObject.Find( ObjPath_UserDataRoot ).transform;
			root.FindChild( "Text_Server"       ).GetComponent<Text>().text = "Server:"       + GameDataManager.UseServer;
			root.FindChild( "Text_AssetServer"  ).GetComponent<Text>().text = "AssetServer:"  + GameDataManager.UseAssetBudleServerName;
			root.FindChild( "Text_Version"      ).GetComponent<Text>().text = "Version:"      + AppVersion.GetVersion();
			root.FindChild( "Text_Name"         ).GetComponent<Text>().text = "Name:"         + UserDataManager.Instance.User.Name;
			root.FindChild( "Text_ID"    		).GetComponent<Text>().text = "ID:"           + GameDataManager.GetFriendId();
			root.FindChild( "Text_Rank"    		).GetComponent<Text>().text = "Rank:"         + UserDataManager.Instance.User.Rank;
			root.FindChild( "Text_AP"    		).GetComponent<Text>().text = "AP:"           + UserDataManager.Instance.User.Ap;
		}
		m_IsInit = true;

		//-------------------
		if(m_Mask != null) m_Mask.gameObject.SetActive(false);
	}

	/// <summary>
	/// Stores the deck id and highlights the button at that index. For example, SelectDeck(2) turns
	/// button 2 white and the rest gray, while a value outside the list leaves every button gray.
	/// </summary>
	public void SelectDeck( int value )
	{
		if( null != m_DataManger )
		{
			m_DataManger.DeckId = value;
		}
		for( int i = 0; i < m_DeckButtons.Count; ++i )
		{
			m_DeckButtons[i].color = ( ( i == value ) ? Color.white : Color.gray );
		}
	}

	public void SelectTurn( int value )
	{
		m_Turn = value;
		for( int i = 0; i < m_TurnButtons.Count; ++i )
		{
			m_TurnButtons[i].color = ( ( i == value ) ? Color.white : Color.gray );
		}
	}

	public void SelectCPU( int value )
	{
		m_CPU = value;
		for( int i = 0; i < m_CPUButtons.Count; ++i )
		{
			m_CPUButtons[i].color = ( ( i == value ) ? Color.white : Color.gray );
		}
	}

	/// <summary>
	/// Button 0 stands for local data and button 1 for server data, so at least two card data
	/// buttons must have been collected. The ability list is reset before the card and ability
	/// databases switch source.
	/// </summary>
	public void SelectCardData( bool isLocal )
	{
		m_IsLocalData = isLocal;
		m_CardDataButtons[0].color = ( ( m_IsLocalData == true  ) ? Color.white : Color.gray );
		m_CardDataButtons[1].color = ( ( m_IsLocalData == false ) ? Color.white : Color.gray );

		// ローカルデータを見るかサーバデータを見るか
		BaseCardInfoDB.DebugResetAbilityList();
		BaseCardInfoDB.SetIsLocal( m_IsLocalData );	// ベースカードはカードデータ、アビリティデータを見に行く
		JokerCardInfoDB.SetIsLocal( m_IsLocalData );// ジョーカーカードはカードデータ、アビリティデータを見に行く
		AbilityManager.SetIsLocal( m_IsLocalData );	// アビリティ内部定数
	}

	/// <summary>
	/// LOCAL_CPU first calls StartCpuGame with the stored deck id, and BattleSetup is loaded from
	/// its callback. Other modes load BattleSetup directly. AddTo(this) ties the load subscription
	/// to this component.
	/// </summary>
	private void SelectGameMode( GameDataManager.eBattleMode mode )
	{
		if( !m_IsInit ) return;

		if( null != m_DataManger )
		{
			m_DataManger.BattleMode = mode;
		}
		if(mode == GameDataManager.eBattleMode.LOCAL_CPU)
		{
			GameManager.Instance.StartCpuGame(m_DataManger.DeckId, Ex => {
				// エラーが発生しても無視します
				SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("BattleSetup")
					.Subscribe().AddTo(this);
			});
		}
		else
		{
			SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("BattleSetup")
				.Subscribe().AddTo(this);
		}
	} 

	/// <summary>
	/// Resets both dummy players, then gives self the tutorial's MyTurn and the opponent the other
	/// turn. For example, MyTurn First gives the opponent Second.
	/// </summary>
	public void SelectTutorial(int tutorialNo)
	{
		if( null != m_DataManger )
		{
			m_DataManger.SelectTutorialBattleNo = tutorialNo;
		}

		// データの初期化
		var player = UnityEngine.Object.FindObjectOfType<SinglePlayDummyDataController>();
		player.InitializeSelf();
		player.InitializeOpponent();

		var data = TutorialDataLoader.GetData(tutorialNo);
		var myTurn = data.InitializeSetting.MyTurn;
		var enemyTurn = myTurn == Battle.Turn.First ? Battle.Turn.Second : Turn.First;
		var userDataInitParamSelf = SingletonMonoBehaviour<BattleUserDataController>.Instance.UserDataSelf.Param;
		userDataInitParamSelf.turn = myTurn;
		SingletonMonoBehaviour<BattleUserDataController>.Instance.UserDataSelf.Initialize(userDataInitParamSelf);
		var userDataInitParamOpponent = SingletonMonoBehaviour<BattleUserDataController>.Instance.UserDataOpponent.Param;
		userDataInitParamOpponent.turn = enemyTurn;
		SingletonMonoBehaviour<BattleUserDataController>.Instance.UserDataOpponent.Initialize(userDataInitParamOpponent);

		SelectGameMode( GameDataManager.eBattleMode.TUTORIAL );
	}

	/// <summary>
	/// Resets both dummy players, resolves the turn and CPU choices, then starts CPU mode when
	/// isCasual is true and LOCAL_CPU otherwise.
	/// </summary>
	public void SelectCPUMatch( bool isCasual )
	{
		// データの初期化
		var player = UnityEngine.Object.FindObjectOfType<SinglePlayDummyDataController>();
		player.InitializeSelf();
		player.InitializeOpponent();

		var myTurn = Battle.Turn.First;
		var enemyTurn = Battle.Turn.Second;
		// The random draw is written back into m_Turn. The turn button stays highlighted, but
		// later matches reuse the drawn value until SelectTurn is called again.
		if( m_Turn == 2 )
		{
			m_Turn = UnityEngine.Random.Range( 0, 2 );
		}
		myTurn = (Battle.Turn) m_Turn;
		// Whichever value m_Turn holds, the opponent always gets the turn opposite to the player.
		enemyTurn = (m_Turn == (int) Battle.Turn.First) ? Battle.Turn.Second : Battle.Turn.First;
		var userDataInitParamSelf = SingletonMonoBehaviour<BattleUserDataController>.Instance.UserDataSelf.Param;
		userDataInitParamSelf.turn = myTurn;
		SingletonMonoBehaviour<BattleUserDataController>.Instance.UserDataSelf.Initialize(userDataInitParamSelf);
		var userDataInitParamOpponent = SingletonMonoBehaviour<BattleUserDataController>.Instance.UserDataOpponent.Param;
		userDataInitParamOpponent.turn = enemyTurn;
		SingletonMonoBehaviour<BattleUserDataController>.Instance.UserDataOpponent.Initialize(userDataInitParamOpponent);

		if( m_CPU == 0 )
		{
			// Range with int bounds excludes the maximum, so this yields 1 to 7. The result is
			// kept in m_CPU for later matches, like the turn.
			m_CPU = UnityEngine.Random.Range( 1, 8 );
		}
		SingletonMonoBehaviour<BattleUserDataController>.Instance.CPU = m_CPU;

		if( isCasual )
		{
			SelectGameMode( GameDataManager.eBattleMode.CPU );
		}
		else
		{
			SelectGameMode( GameDataManager.eBattleMode.LOCAL_CPU );
		}
	} 

	/// <summary>
	/// Example: index 1 sets RANK mode and loads DeckSelect. An index outside the enum leaves
	/// sceneName empty, so nothing happens.
	/// </summary>
	public void SelectScene( int sceneIndex )
	{
		if( m_Mask.gameObject.activeSelf ) return;

		string sceneName = string.Empty;
		switch( (DScene)sceneIndex )
		{
		case DScene.DeckEdit:
			sceneName = "DeckList";
			break;
		case DScene.RankMatch:
			SingletonMonoBehaviour<GameDataManager>.Instance.BattleMode = GameDataManager.eBattleMode.RANK;
			sceneName = "DeckSelect";
			break;
		case DScene.CasualMatch:
			SingletonMonoBehaviour<GameDataManager>.Instance.BattleMode = GameDataManager.eBattleMode.CASUAL;
			sceneName = "DeckSelect";
			break;
		}
		
		if( sceneName != string.Empty )
		{
			// The mask is shown before loading, so further presses return early at the top of this
			// method.
			m_Mask.gameObject.SetActive( true );
			SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene(sceneName)
				.Subscribe().AddTo(this);
		}
	}

	public void ReturnDebugRoot()
	{
		SceneManager.LoadScene( "DebugRoot" );
	}

	public void ToReplay()
	{
		SceneManager.LoadScene( "ReplayDebugRoot" );
	}
}
