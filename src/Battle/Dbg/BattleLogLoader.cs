/*
 * Debug screen that lists the saved battle log files as buttons, loads a chosen file or the user's
 * last server replay into a BattleLogData, and prints its contents as text. Awake finds the UI
 * objects and creates one button per JSON file under BattleLogData.LogPath. A click parses that
 * file and passes the result to SetLog. A server replay is converted with IReplayToData from the
 * viewpoint chosen by ChangeView and then goes through the same SetLog. SetLog stores the log,
 * enables the play button and renders the text with ViewText.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Alralin.Modules;
using Alralin.Modules.Data.Enums;

namespace Battle.Dbg
{
	public class BattleLogLoader : MonoBehaviour
	{
		/// <summary>
		/// The first two paths are searched under this object's transform. The last two are passed
		/// to GameObject.Find, which searches the whole scene.
		/// </summary>
		private static readonly string ObjPath_ButtonRoot	= "ScrollView/Viewport/Content";
		private static readonly string ObjPath_Text			= "Board/Viewport/Content/LogText";
		private static readonly string ObjPath_PlayButton	= "Canvas/PlayButton";
		private static readonly string ObjPath_ViewText		= "Canvas/ViewButton/Text";

		[SerializeField] private RectTransform m_PrefabButton;
		private GameObject	m_ButtonRoot;
		private Text		m_LogText;
		private Text		m_ViewText;
		private Button		m_PlayButton;


		private BattleLogData m_LogData;
		public BattleLogData LogData { get { return m_LogData; } }

		// true:先攻視点
		// false:後攻視点
		private bool m_IsViewFirst; 
		/// <summary>
		/// The UI is looked up here, so the other methods depend on Awake having run first.
		/// </summary>
		void Awake()
		{
			// オブジェクト取得
			m_ButtonRoot = transform.FindChild(ObjPath_ButtonRoot).gameObject;
			m_LogText = transform.FindChild(ObjPath_Text).GetComponent<Text>();
			m_ViewText = GameObject.Find(ObjPath_ViewText).GetComponent<Text>();
			m_PlayButton = GameObject.Find(ObjPath_PlayButton).GetComponent<Button>();

			// ボタンを押して確定
			m_PlayButton.interactable = false;

			// 初期化は先攻視点に
			m_IsViewFirst = true;

			if (Directory.Exists(BattleLogData.LogPath))
			{
				var array = Directory.GetFiles(BattleLogData.LogPath, "*.json", SearchOption.AllDirectories);
				// 配列の数だけボタンを作る
				for (int i = 0; i < array.Length;++i)
				{
					int tmp = i;
					var path = array[tmp];
					// path is declared inside the loop, so each button's listener loads its own
					// file. The button label is the full file path.
					var button = CreateButton(path, () => { LogButtonClick(path); }, array[i]);
				}
			}
		}

		private Button CreateButton(string path, UnityAction func, string buttonName)
		{
			Button button = null;
			{
				// Each button is created from the prefab as a child of the scroll content. The
				// label is written into the prefab's first child.
				RectTransform tf = UnityEx.CreateAddChildUGUI(m_ButtonRoot, (RectTransform)m_PrefabButton, false);
				button = tf.SafeGetComponent<Button>();

				// クリック時の処理を登録する
				button.onClick.AddListener(func);

				// テキストのUIを見つけボタン名を反映する
				button.transform.GetChild(0).GetComponent<Text>().text = buttonName;
			}
			return button;
		}

		/// <summary>
		/// Reads the whole file as UTF-8, then displays it through SetLog.
		/// </summary>
		private void LogButtonClick(string path)
		{
			// ファイルを開く
			StreamReader reader = new StreamReader(path, Encoding.GetEncoding("UTF-8"));
			// テキストを読み込む
			string str = reader.ReadToEnd();
			SetLog(BattleLogData.JsonToData(str));

			// ファイルを閉じる
			reader.Close();
			reader.Dispose();
		}

		/// <summary>
		/// The play button is enabled in both branches. Only a non-null log is rendered.
		/// </summary>
		private void SetLog(BattleLogData log)
		{
			m_LogData = log;

			if (m_LogData != null)
			{
				// セットが出来たことにする
				m_PlayButton.interactable = true;// ボタンを押して確定

				ViewText(m_LogData);
			}
			else
			{
				// セットが出来たことにする
				m_PlayButton.interactable = true;// ボタンを押して確定
			}
		}


		///<summary>
		/// 自分の視点をかえる
		/// true = 先行視点
		/// false = 後攻視点
		///</summary>
		public void ChangeView()
		{
			// Only conversions started after this toggle use the new viewpoint. A log that is
			// already loaded is not re-rendered.
			m_IsViewFirst = !m_IsViewFirst;
			m_ViewText.text = m_IsViewFirst ? "先攻視点" : "後攻視点";
		}

		///<summary>
		/// サーバーのリプレイデータを取ってくる
		///</summary>
		public void GetServerReplay()
		{
			// 開発用と本番用をかえる
			Alralin.Modules.Managers.ReplayManager.Instance.SetSource(DataSource.Mage);

			// The result arrives later through ReplayCallBack.
			Alralin.Modules.Managers.ReplayManager.Instance.GetLastUserReplay(ReplayCallBack);
		}

		/// <summary>
		/// Any non-null replay is converted. A null replay only shows a message in the log text.
		/// </summary>
		private void ReplayCallBack(Alralin.Modules.Data.interfaces.IReplay replay, Exception e)
		{
			if (replay != null)
			{
				ServerReplayToLogData(replay);
			}
			else
			{
				m_LogText.text = "サーバーにリプレイデータが無い";
			}
		}

		///<summary>
		/// サーバーのリプレイデータをログデータに変形する
		///</summary>
		private void ServerReplayToLogData(Alralin.Modules.Data.interfaces.IReplay replay)
		{
			// 自分がプレイヤーの0のログデータを出そう
			BattleLogData logData = BattleLogData.IReplayToData(replay, m_IsViewFirst);

			// ログデータをセットする
			SetLog(logData);
		}

		private void ViewText(BattleLogData log)
		{
			// All sections are read back through the CommandData wrapper's BaseData.
			var data = new Battle.Replay.CommandData(log);

			string ans = string.Empty;
			// リストのデータを文字列にする
			var IntListToString = new Func<List<int>, string>(
				(list) =>
				{
					// Writes every value followed by " / ", so [3, 5] becomes "3 / 5 / " and an
					// empty list becomes "".
					string tmp = string.Empty; 
					foreach (var i in list)
					{
						tmp += i + " / "; 
					}
					return tmp;
				});

			// 初期化データの展開
			var init = data.BaseData.InitParam;
			ans += "■初期化データ\n";
			ans += "Mode        : " + (General.GameDataManager.eBattleMode)init.Mode + "\n";
			ans += "CardRevision: " + init.CardRevision + "\n";
			ans += "Seed        : " + init.Seed + "\n";
			ans += "MyTurn      : " + init.MyTurn + "\n";
			ans += init.SHA + "\n";
			ans += "\n";

			// プレイヤーデータの作成
			var players = data.BaseData.Players;
			// Requires at least two players, since index 1 is read without a check.
			var my = players.Players[0];
			var rival = players.Players[1];
			var setPlayerText = new Action<string, Battle.BattleLogData.LogDataPlayers.LogDataPlayer>(
				(name, player) =>
				{
					ans += name + " / " + player.PlayerName + "\n";
					ans += "PlayerId     : " + player.PlayerId + "\n";
					ans += "UserId       : " + player.UserId + "\n";
					ans += "AgentId      : " + player.AgentId + "\n";
					ans += "JokerCustomId: " + player.JokerCustomId + "\n";
					ans += "DeckName     : " + player.DeckName + "\n";
					ans += "Deck         :\n" + IntListToString(player.Deck) + "\n";
					ans += "\n";
				});
			ans += "■プレイヤーデータ\n";
			setPlayerText("・自分", my);
			setPlayerText("・相手", rival);

			// コマンドデータ展開(送信プレイヤー要素を省く）
			var commandList = data.BaseData.Commands;
			var setCommandText = new Action<Battle.BattleLogData.LogDataCommands.LogDataCommand>(
				(command) =>
				{
					// The index is padded to four digits, so 7 prints as 0007. The type is cast to
					// the enum, so a value with no member prints as its number.
					ans += "[" + command.Index.ToString("0000") + "] " + (CommandDefine.ECommand)command.CommandType + "\n";
					ans += "PlayerId  : " + command.SendPlayer + "\n";
					ans += "Time      : " + command.Time + "\n";
					ans += "Parameters: " + IntListToString(command.Parameters) + "\n";

					ans += "\n";
				});
			ans += "■コマンドデータ\n";
			foreach (var command in commandList.Commands)
			{
				setCommandText(command);
			}

			// 勝敗データ展開
			var result = data.BaseData.Result;
			ans += "■リザルト\n";
			// Both result integers are printed through enum casts in the same way.
			ans += "ResultType : " + (ResultType)result.ResultType + "\n";
			ans += "Result     : " + (Result)result.Result + "\n";

			m_LogText.text = ans;
		}
	}
}// namespace Battle.Dbg
