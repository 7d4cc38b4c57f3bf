/*
 * A debug panel shown during battle: Awake finds its child panels by path, builds one list button
 * per command under the scroll content, and connects the unit, joker and joker-level sub-panels to
 * handler methods in this class. Most commands send a debug request through
 * BattleServer.Instance.Sender for the side picked with the self/rival toggle, along with the
 * turn-end checker's remaining centiseconds. The others change local state, such as the time
 * scale, which way the opponent's hand faces, or whether the background and unit models are shown.
 * m_IsPlayer is the shared state: SetIsPlayer sets it and pushes the derived index to the joker
 * panels, and GetPlayerIndex reads it on every send. Closing the board resets the target to self
 * and hides every sub-panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Events;
using Battle.Server;

namespace Battle.Dbg{
/// <summary>
/// バトル中のデバッグに使用するコマンド
/// </summary>
public class DebugCommands : MonoBehaviour {

	/// <summary>
	/// 現在あるコマンド
	/// </summary>
	enum Commands{
		/// <summary>
		/// Num counts the commands above it, 27, and is used only to check how many buttons Awake
		/// made; the order of the buttons on screen comes from the CreateButton calls, not from
		/// this enum.
		/// </summary>
		TimerStop,
		UnitSummons,
		AddCard,
		AddJoker,
		AddTriggerZone,
		UnitCommands,
		HandDraw,
		MaxDraw,
		HandClear,
		UnitClear,
		TriggerZoneClear,
		CpMax,
		CpZero,
		LpMax,
		LpDamage,
		JokerMax,
		JokerZero,
		JokerLv,
		Surrender,
		Stop,
		OpponentHandOpen,
		CPUInvalidation,
		BackGroundOff,
		UnitModelOff,
		ErrorParameter,
		ViewTaskLog,
		ToDebugRoot,
		Num,
	}
	
	/// <summary>
	/// サブメニュー
	/// </summary>
	enum SubWindow{
		/// <summary>
		/// Tells CreateButton which sub-panel a button leaves open; None means a click closes all
		/// four sub-panels.
		/// </summary>
		None,
		CardList,
		UnitList,
		JokerInfo,
		JokerLv,
	}

	/// <summary>
	/// Filled in Awake in the same order the buttons are created; the shown code uses it only for
	/// the count check against Commands.Num.
	/// </summary>
	private List<Button> m_CommandList = new List<Button>();

	//--------------------------------
	/// <summary> 検索パス Button検索 </summary>
	readonly static string ObjPath_ButtonRoot = "Board/ScrollView/Viewport/Content";
	/// <summary> 検索パス </summary>
	readonly static string ObjPath_Board = "Board";
	/// <summary> 検索パス </summary>
	readonly static string ObjPath_CardList = "CardList";
	/// <summary> 検索パス </summary>
	readonly static string ObjPath_UnitList = "UnitList";
	/// <summary> 検索パス </summary>
	readonly static string ObjPath_JokerInfo = "JokerInfo";
	/// <summary> 検索パス </summary>
	readonly static string ObjPath_JokerLv = "JokerLv";
	
	/// <summary> プレイヤー切り替え </summary>
	readonly static string ObjPath_PlayerButton = "Board/Target/ButtonPlayer";
	/// <summary> プレイヤー切り替え </summary>
	readonly static string ObjPath_RivalButton = "Board/Target/ButtonRival";

	//--------------------------------
	private RectTransform	m_PrefabButton;
	/// <summary>
	/// Parent of every button built by CreateButton, found in Awake at ObjPath_ButtonRoot.
	/// </summary>
	private GameObject		m_ButtonRoot;
	private GameObject 		m_Board;
	private CardScrollView	m_CardList;
	private DebugUnitList	m_UnitList;
	private DebugJokerInfo	m_JokerInfo;
	private DebugJokerLv	m_JokerLv;
	
	/// <summary>
	/// Index 0 is the self target button's image and index 1 the rival one, in the order Awake adds
	/// them; SetIsPlayer depends on this order to dim the side that is not selected.
	/// </summary>
	private List<Image> m_Players = new List<Image>();
	/// <summary>
	/// True makes commands act on the player's own side, false on the opponent's; Initialize sets
	/// it back to true.
	/// </summary>
	private bool m_IsPlayer;
	/// <summary>
	/// Starts true, so the first OnUnitModelOff hides the models and the next one shows them again.
	/// </summary>
	private bool m_IsUnitModelView = true;

	/// <summary>
	/// 自分かどうか
	/// </summary>
	/// <param name="value">If set to <c>true</c> value.</param>
	public void SetIsPlayer(bool value){
		m_IsPlayer = value;
		// Dims the image of the side that is not targeted. With m_IsPlayer true, index 1 (rival)
		// becomes gray 0.4 and index 0 stays white, and both get alpha 0.5 either way.
		for(int ii=0; ii<m_Players.Count; ++ii){
			Color color = Color.white;
			if((ii == 0 && !m_IsPlayer)
			|| (ii == 1 && m_IsPlayer)){
				color = new Color(0.4f,0.4f,0.4f);
			}
			color.a = 0.5f;
			m_Players[ii].color = color;
		}

		// The joker panels keep their own copy of the index, so they are refreshed here whenever
		// the target changes; DebugJokerLv.SetPlayerId also reloads its level from the server.
		m_JokerInfo.SetPlayerId(GetPlayerIndex());
		m_JokerLv.SetPlayerId(GetPlayerIndex());
	}
	
	/// <summary>
	/// 自分かどうか
	/// </summary>
	public bool GetIsPlayer(){
		return m_IsPlayer;
	}
	
	/// <summary>
	/// プレイヤーインデックス
	/// </summary>
	public int GetPlayerIndex(){
		// The index sent to the server is the turn value from that side's user data, not a fixed 0
		// or 1, so it reads BattleContext on every call.
		return (int)(m_IsPlayer? SingletonMonoBehaviour<BattleContext>.Instance.UserDataSelf.Param.turn : 
			SingletonMonoBehaviour<BattleContext>.Instance.UserDataOpponent.Param.turn);
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake(){
		// Every lookup below expects the child to exist at its path. Each sub-panel is hidden
		// right away, and a command opens it later.
		m_PrefabButton = ResourceManager<DebugResource.ERes, GameObject>.Get( DebugResource.ERes.ListButton ).GetComponent<RectTransform>();
		m_ButtonRoot = transform.FindChild( ObjPath_ButtonRoot ).gameObject;
		m_Board = transform.FindChild( ObjPath_Board ).gameObject;
		m_Board.SetActive( false );
		m_CardList = transform.FindChild( ObjPath_CardList ).GetComponent<CardScrollView>();
		m_CardList.gameObject.SetActive( false );
		m_UnitList = transform.FindChild( ObjPath_UnitList ).GetComponent<DebugUnitList>();
		// The unit panel's activate, attack, current BP and base BP edits come back to the four
		// senders further down.
		m_UnitList.SetCallBack(OnUnitActivate, OnUnitAttack, OnUnitBp, OnUnitBaseBp);
		m_UnitList.gameObject.SetActive( false );
		m_JokerInfo = transform.FindChild( ObjPath_JokerInfo ).GetComponent<DebugJokerInfo>();
		// The joker panel's add button and its ID +1/-1 buttons come back to OnAddJoker, OnJokerId
		// and OnJokerCustomId.
		m_JokerInfo.SetCallBack(OnAddJoker, OnJokerId, OnJokerCustomId);
		m_JokerInfo.gameObject.SetActive( false );
		m_JokerLv = transform.FindChild( ObjPath_JokerLv ).GetComponent<DebugJokerLv>();
		m_JokerLv.SetCallBack(OnJokerLv);
		m_JokerLv.gameObject.SetActive( false );
		
		// The order matters: SetIsPlayer treats the first image as self and the second as rival.
		m_Players.Add( transform.FindChild( ObjPath_PlayerButton ).GetComponent<Image>() );
		m_Players.Add( transform.FindChild( ObjPath_RivalButton ).GetComponent<Image>() );

		// Buttons appear in the order of these calls. The SubWindow argument names the one panel a
		// click leaves open, so list and panel commands don't close what they just opened.
		m_CommandList.Add( CreateButton( Commands.TimerStop, OnTimerStop, "タイマー停止", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.UnitSummons, OnSummonsUnitMenu, "ユニット召喚", SubWindow.CardList ) );
		m_CommandList.Add( CreateButton( Commands.AddCard, OnAddCardMenu, "カード追加", SubWindow.CardList ) );
		m_CommandList.Add( CreateButton( Commands.AddTriggerZone, OnTriggerSetMenu, "トリガーゾーン追加", SubWindow.CardList ) );
		m_CommandList.Add( CreateButton( Commands.UnitCommands, OnUnitCommands, "ユニット制御", SubWindow.UnitList ) );
		m_CommandList.Add( CreateButton( Commands.AddJoker, OnJokerInfo, "ジョーカー追加", SubWindow.JokerInfo ) );
		m_CommandList.Add( CreateButton( Commands.HandDraw, OnHandDraw, "手札1数ドロー", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.MaxDraw, OnMaxDraw, "手札最大数ドロー", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.HandClear, OnHandClear, "手札全削除", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.UnitClear, OnUnitClear, "ユニット全削除", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.TriggerZoneClear, OnTriggerZoneClear, "トリガーゾーン全削除", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.CpMax, OnCpMax, "CP最大", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.CpZero, OnCpZero, "CP0", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.LpMax, OnLpMax, "ライフ最大", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.LpDamage, OnLpDamage, "ライフダメージ", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.JokerMax, OnJokerMax, "ジョーカーゲージ最大", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.JokerZero, OnJokerZero, "ジョーカーゲージリセット", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.JokerLv, OnJokerLvMenu, "ジョーカーLV(現在はCPU戦のみ)", SubWindow.JokerLv ) );
		m_CommandList.Add( CreateButton( Commands.Surrender, OnSurrender, "サレンダー", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.Stop, OnStop, "一時停止", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.OpponentHandOpen, OnOpponentHandOpen, "相手の手札表示", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.CPUInvalidation, OnCPUInvalidation, "CPU無効化", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.BackGroundOff, OnBackGroundOff, "背景非表示", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.UnitModelOff, OnUnitModelOff, "ユニット非表示", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.ErrorParameter, OnErrorParameter, "不正な値を送信", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.ViewTaskLog, OnViewTaskLog, "タスクログ表示", SubWindow.None ) );
		m_CommandList.Add( CreateButton( Commands.ToDebugRoot, OnToDebugRoot, "デバッグメニューへ戻る", SubWindow.None ) );
		// Only the count is compared: fewer than 27 buttons logs a warning, but which commands are
		// present is not checked.
		if(m_CommandList.Count < (int)Commands.Num){
			Debug.LogWarning("なんか登録してないコマンドがある");
		}

		// Must come after the joker panels are assigned, because SetIsPlayer calls into them, and
		// it needs the BattleContext and BattleServer instances to be ready.
		Initialize();
	}

	/// <summary>
	/// 描画順の制御を兼ねている
	/// </summary>
	void LateUpdate(){
		// Each frame, moves this object to the last sibling under its parent if it is not there
		// already, so it draws above the parent's other children; asking for index childCount puts
		// it at the end.
		Transform parent = transform.parent;
		if(parent.childCount - 1 != transform.GetSiblingIndex()){
			transform.SetSiblingIndex( parent.childCount );
		}
	}

	//--------------------------------
	/// <summary>
	/// 初期化
	/// </summary>
	private void Initialize(){
		SetIsPlayer(true);
		m_CardList.gameObject.SetActive( false );
		m_UnitList.gameObject.SetActive( false );
		m_JokerInfo.gameObject.SetActive( false );
		m_JokerLv.gameObject.SetActive( false );
	}

	/// <summary>
	/// ボタン生成
	/// </summary>
	private Button CreateButton(Commands command, UnityAction func, string buttonName,SubWindow subWindow){
		Button button = null;
		// Besides func, each click closes every sub-panel except subWindow. Listeners run in the
		// order they were added, so a None command runs func first and then closes all four
		// panels.
		RectTransform rect = UnityEx.CreateAddChildUGUI( m_ButtonRoot, m_PrefabButton, false );
		button = rect.SafeGetComponent<Button>();
		button.onClick.AddListener( func );
		if(subWindow != SubWindow.CardList){
			button.onClick.AddListener( CardMenuClose );
		}
		if(subWindow != SubWindow.UnitList){
			button.onClick.AddListener( UnitMenuClose );
		}
		if(subWindow != SubWindow.JokerInfo){
			button.onClick.AddListener( JokerInfoClose );
		}
		if(subWindow != SubWindow.JokerLv){
			button.onClick.AddListener( JokerLvClose );
		}
		// The label goes on the Text of the prefab's first child, so the prefab must keep that
		// Text at child 0.
		button.transform.GetChild(0).GetComponent<Text>().text = buttonName;
		return button;
	}

	//--------------------------------
	/// <summary> Boardの開閉 </summary>
	public void OnMenuButton(){
		// Closing the board also resets the target to self and hides all sub-panels; opening it
		// shows the board and leaves the rest as it was.
		m_Board.SetActive( !m_Board.activeSelf );
		if(!m_Board.activeSelf){
			Initialize();
		}
	}

	//--------------------------------
	/// <summary> CardListメニュー </summary>
	public void CardMenuOpen(){
		m_CardList.gameObject.SetActive( true );
		m_CardList.Init();
	}
	/// <summary> CardListメニュー </summary>
	public void CardMenuClose(){
		m_CardList.gameObject.SetActive( false );
	}
	/// <summary> CardListメニュー </summary>
	public void OnAddCardMenu(){
		// Adding a card and adding to the trigger zone use the same SetCardDraw list mode and
		// differ only in callback; summoning uses SetUnitSummons. The last callback set decides
		// what picking a card does.
		CardMenuOpen();
		m_CardList.SetCardDraw();
		m_CardList.SetCallBack(OnAddCard);
	}
	/// <summary> CardListメニュー </summary>
	public void OnSummonsUnitMenu(){
		CardMenuOpen();
		m_CardList.SetUnitSummons();
		m_CardList.SetCallBack(OnSummonsUnit);
	}
	/// <summary> CardListメニュー </summary>
	public void OnTriggerSetMenu(){
		CardMenuOpen();
		m_CardList.SetCardDraw();
		m_CardList.SetCallBack(OnTriggerSet);
	}

	//--------------------------------
	/// <summary> UnitListメニューオープン </summary>
	public void UnitMenuOpen(){
		m_UnitList.gameObject.SetActive( true );
		m_UnitList.Init();
	}
	/// <summary> UnitListメニューオープン </summary>
	public void UnitMenuClose(){
		m_UnitList.gameObject.SetActive( false );
	}
	/// <summary> UnitListメニューオープン </summary>
	public void OnUnitCommands(){
		UnitMenuOpen();
	}

	//--------------------------------
	/// <summary> Jokerメニュー </summary>
	public void JokerInfoOpen(){
		m_JokerInfo.gameObject.SetActive( true );
	}
	/// <summary> Jokerメニュー </summary>
	public void JokerInfoClose(){
		m_JokerInfo.gameObject.SetActive( false );
	}
	/// <summary> Jokerメニュー </summary>
	public void OnJokerInfo(){
		JokerInfoOpen();
	}
	
	//--------------------------------
	/// <summary> JokerLvメニュー </summary>
	public void JokerLvOpen(){
		// SetPlayerId also reloads the level from the server's joker info, so reopening the panel
		// drops any Up/Down changes that were not applied.
		m_JokerLv.SetPlayerId(GetPlayerIndex());
		m_JokerLv.gameObject.SetActive(true);
	}
	/// <summary> JokerLvメニュー </summary>
	public void JokerLvClose(){
		m_JokerLv.gameObject.SetActive(false);
	}
	/// <summary> JokerLvメニュー </summary>
	public void OnJokerLvMenu(){
		JokerLvOpen();
	}
	

	//--------------------------------
	/// <summary> ユニット召喚 </summary>
	public void OnSummonsUnit(int id,int lv,bool isGold ,bool isFoil ,bool isToken){
		// Like most senders below, this passes the current target index and the turn-end checker's
		// remaining centiseconds read at click time.
		BattleServer.Instance.Sender.DebugUnitSummons( GetPlayerIndex(), id, lv, isGold, isFoil, isToken, SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}
	/// <summary> カード追加 </summary>
	public void OnAddCard(int id ,int lv,bool isGold ,bool isFoil ,bool isToken){
		BattleServer.Instance.Sender.DebugAddCard( GetPlayerIndex(), id, lv, isGold, isFoil, isToken, SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}

	/// <summary> トリガーゾーン追加</summary>
	public void OnTriggerSet(int id,int lv,bool isGold ,bool isFoil ,bool isToken){
		BattleServer.Instance.Sender.DebugTriggerSet( GetPlayerIndex(), id , lv, isGold, isFoil, isToken, SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}
	
	/// <summary> ユニット行動 </summary>
	public void OnUnitActivate(int id ,bool value){
		BattleServer.Instance.Sender.DebugUnitActivate( GetPlayerIndex(), id, value, SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}
	/// <summary> ユニット攻撃 </summary>
	public void OnUnitAttack(int id ,bool value){
		BattleServer.Instance.Sender.DebugUnitAttack( GetPlayerIndex(), id, value, SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}
	/// <summary> ユニットBP現在値 </summary>
	public void OnUnitBp(int id, int value){
		BattleServer.Instance.Sender.DebugUnitBpChange( GetPlayerIndex(), id, value, SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}
	/// <summary> ユニットBP変動値 </summary>
	public void OnUnitBaseBp(int id, int value){
		BattleServer.Instance.Sender.DebugUnitBaseBpChange( GetPlayerIndex(), id, value, SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}
	
	/// <summary> ジョーカー加算 </summary>
	public void OnAddJoker(bool val){
		// The bool from the panel is not forwarded; the request only carries the target and the
		// time.
		BattleServer.Instance.Sender.DebugAddJoker( GetPlayerIndex(), SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}
	/// <summary> ジョーカー加算 </summary>
	public void OnJokerId(int value){
		BattleServer.Instance.Sender.DebugJokerId( GetPlayerIndex(), value, SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}
	/// <summary> ジョーカー加算 </summary>
	public void OnJokerCustomId(int value){
		BattleServer.Instance.Sender.DebugJokerCustomId( GetPlayerIndex(), value, SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}
	
	/// <summary> 手札ドロー </summary>
	public void OnHandDraw(){
		// Sends a draw count of 1; OnMaxDraw below sends the same request with 7.
		BattleServer.Instance.Sender.DebugHandDraw( GetPlayerIndex(), 1, SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}
	/// <summary> 手札ドロー </summary>
	public void OnMaxDraw(){
		BattleServer.Instance.Sender.DebugHandDraw( GetPlayerIndex(), 7, SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}
	
	/// <summary> 手札全削除 </summary>
	public void OnHandClear(){
		BattleServer.Instance.Sender.DebugHandClear( GetPlayerIndex(), SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}

	/// <summary> ユニット全削除 </summary>
	public void OnUnitClear(){
		BattleServer.Instance.Sender.DebugUnitClear( GetPlayerIndex(), SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}
	/// <summary> トリガーゾーン全削除 </summary>
	public void OnTriggerZoneClear(){
		BattleServer.Instance.Sender.DebugTriggerZoneClear( GetPlayerIndex(), SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}
	
	/// <summary> CP最大 </summary>
	public void OnCpMax(){
		BattleServer.Instance.Sender.DebugCpMax( GetPlayerIndex(), SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}
	/// <summary> CP0 </summary>
	public void OnCpZero(){
		BattleServer.Instance.Sender.DebugCpZero( GetPlayerIndex(), SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}

	/// <summary> ライフ回復 </summary>
	public void OnLpMax(){
		BattleServer.Instance.Sender.DebugLPMax( GetPlayerIndex(), SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}
	
	/// <summary> ライフダメージ </summary>
	public void OnLpDamage(){
		BattleServer.Instance.Sender.DebugLpDamage( GetPlayerIndex(), SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}

	/// <summary> ジョーカーゲージ満タン</summary>
	public void OnJokerMax(){
		BattleServer.Instance.Sender.DebugJokerMax( GetPlayerIndex(), SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}
	/// <summary> ジョーカー使用0% </summary>
	public void OnJokerZero(){
		BattleServer.Instance.Sender.DebugJokerZero( GetPlayerIndex(), SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}
	

	/// <summary> ジョーカーLv </summary>
	public void OnJokerLv(int lv){
		// Unlike the other commands, this goes to the server's Listener instead of the Sender, and
		// the time comes first and the player index second.
		BattleServer.Instance.Listener.OnDebugJokerLv( SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond, GetPlayerIndex(), lv );
	}

	/// <summary> タイマー停止 </summary>
	public void OnTimerStop(){
		BattleServer.Instance.Sender.DebugTimerLock( GetPlayerIndex(), SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond );
	}
	/// <summary> サレンダー </summary>
	public void OnSurrender(){
		// Surrender carries no target index, so it ignores the self/rival toggle.
		BattleServer.Instance.Sender.SendSurrender(SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond);
	}
	/// <summary> 一時停止 </summary>
	public void OnStop(){
		// Toggles pause through Time.timeScale: exactly 0 resumes at 1, and any other value
		// pauses. A scale of 0.5 becomes 0 and then 1 after two presses. A JokerMovieView found in
		// the scene is paused or resumed to match.
		JokerMovieView movie = FindObjectOfType<JokerMovieView>();
		if(Time.timeScale == 0.0f){
			Time.timeScale = 1.0f;
			if(movie != null){
				movie.Pause(false);
			}
			return;
		}
		Time.timeScale = 0.0f;
		if(movie != null){
			movie.Pause(true);
		}
	}
	/// <summary> 相手の手札表示 </summary>
	public void OnOpponentHandOpen(){
		// Flips the controller's flag and turns every card object in the opponent's hand face up
		// or face down to match; it uses the opponent's hand whatever the self/rival toggle says.
		OperationControllerBase controller = SingletonMonoBehaviour<OperationControllerBase>.Instance;
		controller.IsOppnentHandOpen = !controller.IsOppnentHandOpen;
		if(controller.IsOppnentHandOpen){
			SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.Hands.Instantiator.Objects.ForEach(card => {
				card.GetComponent<HandCardView>().ToFront();
			});
		}else{
			SingletonMonoBehaviour<BattleContext>.Instance.PlayerOpponent.Hands.Instantiator.Objects.ForEach(card => {
				card.GetComponent<HandCardView>().ToBack();
			});
		}
	}
	/// <summary> CPU無効化</summary>
	public void OnCPUInvalidation(){
		// Toggles the server's CPU flag by reading its current value; this does not depend on the
		// target toggle.
		BattleServer.Instance.BattleInfo.SetCPUInvalidation( ! BattleServer.Instance.BattleInfo.CPUInvalidation );
	}
	/// <summary> 背景非表示</summary>
	public void OnBackGroundOff(){
		// Hides the background if it is showing, and shows it if it is hidden.
		GameObject background = BattleObjects.Get(EObject.BackGround);
		background.SetActive( !background.activeSelf );
	}

	/// <summary> ユニット表示切り替え </summary>
	public void OnUnitModelOff(){
		FieldControllerBase fieldSelf = BattleObjects.Get<FieldControllerBase>(EObject.FieldSelf);
		FieldControllerBase fieldOpponet = BattleObjects.Get<FieldControllerBase>(EObject.FieldOpponet);
		
		// Flips the shared flag first and then applies it to the model and ActionRight of each
		// unit on both fields, covering only the units present at the time of the call.
		m_IsUnitModelView = ! m_IsUnitModelView;
		foreach(var unit in fieldSelf.Units){
			unit.ViewController.Model.SetActive( m_IsUnitModelView );
			unit.ViewController.ActionRight.SetActive( m_IsUnitModelView );
		}
		foreach(var unit in fieldOpponet.Units){
			unit.ViewController.Model.SetActive( m_IsUnitModelView );
			unit.ViewController.ActionRight.SetActive( m_IsUnitModelView );
		}
	}

	/// <summary> 不正な値を送信 </summary>
	public void OnErrorParameter(){
		// Sends a hand discard with -1, the value the button label calls invalid, with no target
		// index.
		BattleServer.Instance.Sender.SendHandDiscard(-1, SingletonMonoBehaviour<UITurnEndChecker>.Instance.RemainingCentiSecond);
	}

	/// <summary> タスクログ表示 </summary>
	public void OnViewTaskLog(){
	}

	/// <summary> デバッグメニューへ戻る </summary>
	public void OnToDebugRoot(){
		// Leaves the battle by loading the scene named BattleDebugRoot through the battle scene
		// manager.
		SingletonMonoBehaviour<BattleSceneManager>.Instance.LoadScene("BattleDebugRoot");
	}
}
}
