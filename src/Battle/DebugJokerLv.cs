using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.Events;
using Battle.Server;
using General;

namespace Battle{
/// <summary>
/// バトル中のデバッグに使用するコマンド
/// </summary>
public class DebugJokerLv : MonoBehaviour {
	//--------------------------------
	/// <summary> 検索パス ボタン </summary>
	readonly static string ObjPath_Button = "Button";
	/// <summary> 検索パス </summary>
	readonly static string ObjPath_ButtonUp = "Lv/ButtonUp";
	/// <summary> 検索パス </summary>
	readonly static string ObjPath_ButtonDown = "Lv/ButtonDown";
	/// <summary> 検索パス </summary>
	readonly static string ObjPath_Lv = "Lv/Text";

	//--------------------------------
	/// <summary> デバッグ用表示 </summary>
	private UnityAction<int> m_CallBack;
	/// <summary> プレイヤーID </summary>
	private int m_PlayerId;
	/// <summary> 設定Lv </summary>
	private int m_TempJokerLv;
	/// <summary> 表示テキスト </summary>
	private Text m_Text;


	/// <summary>
	/// 初期化
	/// </summary>
	void Awake(){
		m_Text = transform.FindChild( ObjPath_Lv ).GetComponent<Text>();
	}

	/// <summary>
	/// コールバック登録
	/// </summary>
	public void SetCallBack(UnityAction<int> function){
		m_CallBack = function;
		Button button = null;
		button = transform.FindChild( ObjPath_Button ).GetComponent<Button>();
		// These listeners are added without removing old ones, so each further SetCallBack call
		// makes one click fire again.
		button.onClick.AddListener(()=>{
			Change();
		});
		
		button = transform.FindChild( ObjPath_ButtonUp ).GetComponent<Button>();
		button.onClick.AddListener(()=>{
			Up();
		});
		
		button = transform.FindChild( ObjPath_ButtonDown ).GetComponent<Button>();
		button.onClick.AddListener(()=>{
			Down();
		});
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void Update(){
		m_Text.text = "JokerLv= " + m_TempJokerLv;
	}
	
	/// <summary>
	/// Lv反映
	/// </summary>
	public void Change(){
		m_CallBack(m_TempJokerLv);
	}

	/// <summary>
	/// Lvアップ
	/// </summary>
	public void Up(){
		// Keeps the pending level between 1 and 10; it is sent to the server only when Change is
		// pressed.
		m_TempJokerLv = Mathf.Min(m_TempJokerLv+=1, 10);
	}
	
	/// <summary>
	/// Lvダウン
	/// </summary>
	public void Down(){
		m_TempJokerLv = Mathf.Max(m_TempJokerLv-=1, 1);
	}

	/// <summary>
	/// プレイヤー設定
	/// </summary>
	public void SetPlayerId(int plaerId){
		m_PlayerId = plaerId;
		ServerPlayerInfo playerInfo = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
		ServerJokerInfo info = playerInfo.JokerInfo;
		// Starts from the server's current level, which may lie outside 1 to 10 until Up or Down
		// clamps it.
		m_TempJokerLv = info.JokerLv;
	}
}
}
