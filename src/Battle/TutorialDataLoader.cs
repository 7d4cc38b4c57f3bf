/*
 * Reads tutorial battle definitions from JSON text assets under Resources and keeps them in one
 * static list that all callers share. Load clears the list, and LoadSettings creates one entry per
 * row of the settings file. LoadPlayer and LoadCPU then attach each side's starting state by row
 * position, and LoadEvents reads one optional event file per entry. GetData and DataList load on
 * first use whenever the list is empty. Every file needs a _datalist array whose rows line up with
 * the settings file, and each entry's ID must equal its row position.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
using System.Linq;

namespace Battle
{
    /// <summary>
    /// チュートリアル用のデータを管理するクラス
    /// </summary>
    public class TutorialDataLoader
    {
        #region 定数

        // リソースパス-フォルダ
        private static readonly string ResPath_Folder = "Texts/Tutorial/";
        // リソースパス-ゲーム設定
        private static readonly string ResPath_GameSettings = "Settings";
        // リソースパス-プレイヤー設定
        private static readonly string ResPath_PlayerSettings = "Player";
        // リソースパス-CPU設定
        private static readonly string ResPath_CPUSettings = "CPU";
        // リソースパス-イベント設定
        private static readonly string ResPath_Event = "Tutorial_0";

        #endregion

        // データのリスト
        private static List<TutorialData> m_DataList = new List<TutorialData>();

        // IDからデータを取得する
        public static TutorialData GetData(int id)
        {
            // An empty list triggers a full Load, so a settings file with no rows is re-read on
            // every call.
            if (m_DataList.Count == 0)
            {
                Load();
            }

            // Single throws InvalidOperationException if no entry, or more than one entry, has
            // this ID.
            return m_DataList.Single(info => info.ID == id);
        }

        // データのリストを取得
        public static IEnumerable<TutorialData> DataList()
        {
            // Because this method is an iterator, the load check runs on the first enumeration,
            // not when DataList is called.
            if (m_DataList.Count == 0)
            {
                Load();
            }

            foreach (TutorialData info in m_DataList)
            {
                yield return info;
            }
        }

        /// <summary>
        /// ロード
        /// </summary>
        public static void Load()
        {
            // Clearing first lets Load rebuild everything from the assets. The order below
            // matters: LoadPlayer, LoadCPU and LoadEvents only fill in entries that LoadSettings
            // has already created.
            m_DataList.Clear();

            LoadSettings();
            LoadPlayer();
            LoadCPU();
            LoadEvents();
        }

        private static void LoadSettings()
        {
            //  テキストデータを設定の取得
            TextAsset textAsset = Resources.Load<TextAsset>(ResPath_Folder + ResPath_GameSettings);
            // Resources.Load returns null for a missing asset, so a missing settings file ends
            // here with a NullReferenceException.
            string originalText = textAsset.text;

            JSONNode nodes = JSONNode.Parse(originalText);

            var datalist = nodes["_datalist"];
            // まずIDだけ取得する
            for (int idNo = 0; idNo < datalist.Count; idNo++)
            {
                // Every entry is added before any settings are attached, so the second pass can
                // find it through GetData. GetData does not reload at that point because the list
                // is already non-empty.
                TutorialData iData = new TutorialData();
                iData.ID = datalist[idNo]["ID"].AsInt;
                m_DataList.Add(iData);
            }

            // それぞれinitデータ取得
            for (int idNo = 0; idNo < datalist.Count; idNo++)
            {
                // Looks the entry up by ID using the row index, so row n must carry ID n. For
                // example, row 2 holding ID 5 makes Single throw.
                TutorialData iData = GetData(idNo);
                JSONNode node = datalist[idNo];
                
                // A turn field of 0 gives Turn.First and any other number gives Turn.Second. Each
                // flag is false only for 0, so 1 or 2 both enable it.
                InitializeSettings setting = new InitializeSettings(
                    (node["自分のターン"].AsInt == 0)      ? Turn.First : Turn.Second,
                    node["ドロー数"].AsInt,
                    (node["マリガン"].AsInt == 0)          ? false : true,
                    (node["トリガーゾーン"].AsInt == 0)    ? false : true,
                    (node["制限時間"].AsInt == 0)          ? false : true,
                    (node["撤退"].AsInt == 0)              ? false : true,
                    (node["手札破棄"].AsInt == 0)          ? false : true,
                    (node["オーバーライド"].AsInt == 0)    ? false : true,
                    (node["カード詳細"].AsInt == 0)        ? false : true
                );

                iData.InitializeSetting = setting;
            }
        }

        private static void LoadPlayer()
        {
            //  テキストデータを設定の取得
            TextAsset textAsset = Resources.Load<TextAsset>(ResPath_Folder + ResPath_PlayerSettings);
            string originalText = textAsset.text;

            JSONNode nodes = JSONNode.Parse(originalText);
            var datalist = nodes["_datalist"];

            // 内部で、stowageをListに変換する匿名メソッド
            System.Func<JSONNode, List<int>> setstowagelist = (JSONNode node) =>
            {
                // Drops -1 placeholders: the array [101, -1, 205] becomes [101, 205], and an empty
                // array gives an empty list.
                List<int> stowageList = new List<int>();
                for (int idx=0; idx<node.Count; idx++)
                {
                    int id = node[idx].AsInt;
                    if (id != -1)
                    {
                        stowageList.Add(id);
                    }
                }

                return stowageList;
            };

            // それぞれinitデータ取得
            for (int idNo = 0; idNo < datalist.Count; idNo++)
            {
                // Player rows are matched to entries by position, so the player file must list its
                // rows in the same order as the settings file.
                TutorialData iData = GetData(idNo);
                JSONNode node = datalist[idNo];

                InitializePlayer player = new InitializePlayer(
                    node["初期手札"].AsInt,
                    node["初期CP"].AsInt,
                    node["初期LP"].AsInt,
                    node["初期Joker値"].AsInt,
                    node["Joker上昇量"].AsInt,
                    node["使用デッキ番号"].AsInt,
                    setstowagelist(node["stowage"].AsArray)
                );

                iData.MyPlayer = player;
            }
        }

        private static void LoadCPU()
        {
            //  テキストデータを設定の取得
            TextAsset textAsset = Resources.Load<TextAsset>(ResPath_Folder + ResPath_CPUSettings);
            string originalText = textAsset.text;

            JSONNode nodes = JSONNode.Parse(originalText);
            var datalist = nodes["_datalist"];

            // 内部で、stowageをListに変換する匿名メソッド
            System.Func<JSONNode, List<int>> setstowagelist = (JSONNode node) =>
            {
                // Applies the same -1 filtering as the list builder in LoadPlayer.
                List<int> stowageList = new List<int>();
                for (int idx = 0; idx < node.Count; idx++)
                {
                    int id = node[idx].AsInt;
                    if (id != -1)
                    {
                        stowageList.Add(id);
                    }
                }

                return stowageList;
            };

            // それぞれinitデータ取得
            for (int idNo = 0; idNo < datalist.Count; idNo++)
            {
                TutorialData iData = GetData(idNo);
                JSONNode node = datalist[idNo];

                // The opponent's deck number comes from the CPU field, not the deck-number field
                // the player file uses. The other fields have the same names as in the player
                // file.
                InitializePlayer player = new InitializePlayer(
                    node["初期手札"].AsInt,
                    node["初期CP"].AsInt,
                    node["初期LP"].AsInt,
                    node["初期Joker値"].AsInt,
                    node["Joker上昇量"].AsInt,
                    node["CPU"].AsInt,
                    setstowagelist(node["stowage"].AsArray)
                );

                iData.OpPlayer = player;
            }
        }

        // イベントのロード
        private static void LoadEvents()
        {
            for(int idNo=0; idNo<m_DataList.Count; idNo++)
            {
                // Passes the entry's ID, which LoadEvent uses both to build the file name and as
                // the list index.
                LoadEvent(m_DataList[idNo].ID);
            }
        }

        // イベントのロード
        private static void LoadEvent(int no)
        {
            //  テキストデータを設定の取得
            TextAsset textAsset = Resources.Load<TextAsset>(ResPath_Folder + ResPath_Event + no);
            // The ID is appended to the name as text, so ID 3 reads Texts/Tutorial/Tutorial_03 and
            // ID 12 reads Texts/Tutorial/Tutorial_012. A missing file is allowed, and the entry
            // then keeps its empty default event list.
            if (textAsset == null)
            {
                return;
            }
            string originalText = textAsset.text;

            JSONNode nodes = JSONNode.Parse(originalText);

            var datalist = nodes["_datalist"];
            List<TutorialDefine.BaseEventInfo> events = new List<TutorialDefine.BaseEventInfo>();
            // Events keep the row order of the file.
            for (int idNo = 0; idNo < datalist.Count; idNo++)
            {
                JSONNode node = datalist[idNo];
                // Event and timing names go through lookup tables that have fallbacks. The turn,
                // clear, text and cursor fields are passed as strings and interpreted in
                // CreateEvent.
                TutorialDefine.BaseEventInfo eventInfo = CreateEvent(
                    PerseEvent(node["イベント"]),
                    PerseTiming(node["タイミング"]),
                    node["ターン"],
                    node["ラウンド"].AsInt,
                    node["必要回数"].AsInt,
                    node["アクティス"],
                    node["テキスト"],
                    node["カーソル"],
                    node["Param1"].AsInt,
                    node["Param2"].AsInt
                );

                events.Add(eventInfo);
            }
            // Indexes the list by ID, which relies on IDs equalling row positions, as in the
            // earlier passes.
            m_DataList[no].EventList = events;
        }

        //各種設定からイベント生成
        private static TutorialDefine.BaseEventInfo CreateEvent(
            TutorialDefine.Event e,
            EventDefine.Timing t,
            string turn,
            int round,
            int count,
            string isClear,
            string text,
            string isCursorClear,
            int param1,
            int param2)
        {
            // Only the exact text 自分 selects Self. Any other value, including an empty or missing
            // field, selects Opponent.
            TutorialDefine.ViewTurn viewTurn = turn == "自分" ? TutorialDefine.ViewTurn.Self : TutorialDefine.ViewTurn.Opponent;
            // Each clear flag is true only for the exact text 消す. Anything else, including a
            // missing field, gives false.
            bool prevClear = isClear == "消す";
            // A null text becomes an empty string, so Text is never null on events built here.
            string displayText = text == null ? string.Empty : text;
            bool cursorClear = isCursorClear == "消す";

            return new TutorialDefine.BaseEventInfo(e, t, viewTurn, round, count, prevClear, displayText, cursorClear, param1, param2);
        }

        // イベント名からイベント種別を取得する
        private static TutorialDefine.Event PerseEvent(string name)
        {
            // A misspelled or unknown name only logs; it does not stop the load.
            if (TutorialDefine.EventName.ContainsKey(name))
            {
                return TutorialDefine.EventName[name];
            }
            Debug.Log("設定されていない:" + name);
            // デフォルトはテキストのみ表示は必ず行う。
            return TutorialDefine.Event.TextOnly;
        }

        // イベント名からイベント発生タイミングを取得する
        private static EventDefine.Timing PerseTiming(string name)
        {
            // An unknown timing name only logs, so the event still loads.
            if (EventDefine.TimingName.ContainsKey(name))
            {
                return EventDefine.TimingName[name];
            }
            Debug.Log("設定されていない:" + name);
            // デフォルトは戦闘開始
            return EventDefine.Timing.BattleStart;
        }
    }
}
