/*
 * A joker debug panel: its list button calls the stored bool callback with true, and the JokerId
 * and CustomId rows each have two buttons that pass +1 (ButtonOn) or -1 (ButtonOff) to their int
 * callbacks. Every frame, Update reads the server's joker info for the player set by SetPlayerId
 * and shows its joker ID, custom ID and ability name. The row buttons do nothing until SetCallBack
 * runs, and SetCallBack can run again because it clears the old listeners first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Battle.Server;
using General;

namespace Battle.Dbg{
/// <summary>
/// バトル中のデバッグに使用するコマンド
/// </summary>
public class DebugJokerInfo : MonoBehaviour {

	//--------------------------------
	/// <summary> 検索パス ボタン </summary>
	readonly static string ObjPath_Button = "ListArea/Button";
	/// <summary> 検索パス </summary>
	readonly static string ObjPath_JokerId = "JokerId/";
	/// <summary> 検索パス </summary>
	readonly static string ObjPath_CustomId = "CustomId/";
	/// <summary> 検索パス </summary>
	readonly static string ObjPath_Name = "Name/";
	/// <summary> ボタンとオブジェクト名対応 </summary>
	readonly static string[] ObjPath_BoolButton = new string[]{
		"ButtonOn",
		"ButtonOff",
	};
	/// <summary>
	/// The player whose joker info Update shows; it stays 0 until SetPlayerId is called.
	/// </summary>
	private int m_PlayerId;

	//--------------------------------
	/// <summary> デバッグ用表示 </summary>
	private UnityAction<bool> m_CallBack;
	/// <summary> デバッグ用表示 </summary>
	private UnityAction<int> m_JokerId;
	/// <summary> デバッグ用表示 </summary>
	private UnityAction<int> m_CustomId;


	/// <summary>
	/// 初期化
	/// </summary>
	void Awake(){
		// The add button is wired once here, apart from SetCallBack, and does nothing while
		// m_CallBack is null.
		Image image = transform.FindChild( ObjPath_Button ).GetComponent<Image>();
		Button button = image.GetComponent<Button>();
		button.onClick.AddListener(()=>{
			AddCard();
		});
	}

	/// <summary>
	/// コールバック登録
	/// </summary>
	public void SetCallBack(UnityAction<bool> function, UnityAction<int> id1, UnityAction<int> id2){
		m_JokerId = id1;
		m_CustomId = id2;

		const int buttonCount = 2;
		m_CallBack = function;
		for(int ii=0; ii<buttonCount; ++ii){
			Button button = null;
			
			button = transform.FindChild( ObjPath_JokerId + ObjPath_BoolButton[ii] ).GetComponent<Button>();
			button.onClick.RemoveAllListeners();
			// Index 0 is ButtonOn and sends +1, index 1 is ButtonOff and sends -1; value is
			// declared inside the loop, so each lambda keeps its own value.
			int value = ii == 0 ? 1 : -1;
			button.onClick.AddListener(()=>{
				m_JokerId(value);
			});
			
			button = transform.FindChild( ObjPath_CustomId + ObjPath_BoolButton[ii] ).GetComponent<Button>();
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(()=>{
				m_CustomId(value);
			});
		}
	}

	/// <summary>
	/// ジョーカーを追加 
	/// </summary>
	private void AddCard(){
		if(m_CallBack != null){
			m_CallBack(true);
		}
	}

	//--------------------------------
	public void Update(){
		// The children are found and the custom info is looked up on every frame, so the text
		// follows server changes without any refresh call.
		ServerPlayerInfo playerInfo = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
		ServerJokerInfo info = playerInfo.JokerInfo;

		Text text = transform.FindChild( ObjPath_JokerId + "Text" ).GetComponent<Text>();
		text.text = "JokerID= " + info.JokerID;
		text = transform.FindChild( ObjPath_CustomId + "Text" ).GetComponent<Text>();
		text.text = "CustomID= " + info.CustomID;

		JokerCustomInfo jokerInfo = JokerCardInfoDB.GetCustomInfo( info.JokerID, info.CustomID );
		text = transform.FindChild( ObjPath_Name + "Text" ).GetComponent<Text>();
		text.text = jokerInfo.AbilityName;
	}

	/// <summary>
	/// プレイヤー設定
	/// </summary>
	public void SetPlayerId(int plaerId){
		m_PlayerId = plaerId;
	}
}
}
