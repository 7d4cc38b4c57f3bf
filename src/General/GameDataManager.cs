/*
 * Keeps cross-scene session state in a singleton: the selected battle, player-info, tutorial,
 * top-screen and terminal modes, plus the chosen agent, deck, tutorial battle and replay. Static
 * members handle the server environment, which is read through UseServerMap in both directions,
 * name to type and type to name. They also clamp RP, hold canvas sorting orders, hand out the
 * default card filter once GeneralSystemDataManager has loaded, and keep a friend id in
 * PlayerPrefs. BattleData and Score store nothing here and forward to their own singletons.
 */
using Alralin.Modules.Data.interfaces;
using UnityEngine;
using Alralin.Modules.StaticData.Types;
using System.Collections.Generic;
using System;

using Alralin.Modules.StaticData;
using Alralin.Modules.Managers;

namespace General
{
    public class GameDataManager : SingletonMonoBehaviour<GameDataManager>
    {
        public enum eBattleMode
        {
            RANK = 0,
            CASUAL,
            CPU,
            STORY,
            EVENT,
            FRIEND,
            TUTORIAL,
            LOCAL_CPU,
            ROOM,
            NO_SELECT,
        }

        public enum ePlayerInfoMode
        {
            TERMINAL = 0,
            FRIEND,
            MAX,
        }
        /// <summary>
        /// Each read returns the current Instance of that type, so this class never holds its own
        /// reference.
        /// </summary>
        public BattleData BattleData { get { return BattleData.Instance; } }
        public ScoreManager Score { get { return ScoreManager.Instance; } }

        public eBattleMode BattleMode { get; set; }

        public ePlayerInfoMode PlayerInfoMode { get; set; }

		public int AgentId { get; set; }
		/// <summary>
		/// 選んだﾃﾞｯｷID
		/// </summary>
		public int DeckId { get; set; }

        public bool IsPassedLogo { get; set; }

		/// <summary>
		/// チュートリアル戦選択番号
		/// ※チュートリアル戦１は'TutorialNo0'を指す
		/// </summary>
		public int SelectTutorialBattleNo { get; set; }

		/// <summary>
		/// チュートリアル戦のパネルの色が変わるフラグ( chg_red.animの動きにすると更新がかかる不具合対応 )
		/// ※trueはすでに時空に超えたキャラ用
		/// </summary>
		public bool IsTutorialBattleFadeColor { get; set; }

		/// <summary>
		/// ルームバトルで自分がどちら側のプレイヤーか
		/// </summary>
		public RoomBattle.RoomPlayerSide RoomBattlePlayerSide { get; set; }
        /// <summary>
        /// チュートリアルシーンで行う操作のモード
        /// </summary>
        public eTutorialMode TutorialMode { get; set; }

        public enum eTutorialMode
        {
            NORMAL,     //電脳戦ストーリー
            CASUAL,     //カジュアル
        }

		public enum eTopMode : int
		{
			NORMAL = 0,			// 以降ゲーム再開などを含めた通常起動
			FIRST_START,		// ゲーム開始ボタンから起動
			TUTORIAL_SKIP,		// チュートリアルスキップボタンから起動
			TUTORIAL_CLEAR,		// 勇者への道クリア後
			TUTORIAL_GOTO_TOP,
			TUTORIAL_GOTO_CHARA_SELECT,
			Live2d,
			Story,
		}
        /// <summary>
        /// トップシーンに遷移した方法の記録用
        /// </summary>
		public eTopMode TopMode { get; set; }



		/// <summary>
		/// 端末モード
		/// </summary>
		public eTerminalMode TerminalMode { get; set; }

		/// <summary>
		/// リプレイ情報
		/// </summary>
		public Terminal.ReplayInfo SelectReplay { get; set; }

		public bool IsRankingResultMode { get; set; }

        /// <summary>
        /// 端末モード
        /// </summary>
        public enum eTerminalMode : int
		{
			TOP_MAIN = 0,
			PLAYER_FILE,
			RANKING_AGENT,
			RANKING_WIN,
			RANKING_CARD,
			RANKING_JOKER,
			RANKING_RESULT,
			REPLAY_PLAYER,
			REPLAY_TOP,
			REPLAY_RANKER,
			REPLAY_FRIEND,
			REPLAY_OTHER,
			MAX,
		}

		/// <summary>
		/// 現在有効なサーバ接続先
		/// </summary>
		public static eServerEnvironmentType UseServer { get; set; }

		/// <summary>
		/// サーバ環境
		/// </summary>
		public enum eServerEnvironmentType
		{
			SEGACLOUD_QA,
			SEGACLOUD_DORBETOR_QA,

			STAGING,
			PRODUCTION,

			LOCALHOST,
			INVALID,
		}
        /// <summary>
        /// Used in both directions: by key in GetUseServerEnvironmentName and by linear value
        /// search in TryGetUseServerEnvironmentType. Each eServerEnvironmentType member has an
        /// entry, and any new member needs one, or the forward lookup throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<eServerEnvironmentType, string> UseServerMap =
         new Dictionary<eServerEnvironmentType, string>
        {
            {eServerEnvironmentType.SEGACLOUD_QA, "DEVELOP(QA)"},
            {eServerEnvironmentType.SEGACLOUD_DORBETOR_QA, "FEATURE(DORBETOR_QA)"},
            {eServerEnvironmentType.STAGING, "STAGING"},
            {eServerEnvironmentType.PRODUCTION, "PRODUCTION"},
            {eServerEnvironmentType.LOCALHOST, "LOCALHOST"},
            {eServerEnvironmentType.INVALID, "INVALID"}
        };

		/// <summary>
		/// サーバ環境名を取得
		/// </summary>
		public static string GetUseServerEnvironmentName()
		{
			// The Dictionary indexer throws KeyNotFoundException for a key not in the map, for
			// example an int cast to the enum that matches no member.
			return UseServerMap[UseServer];
		}

		/// <summary>
		/// サーバ環境名からサーバ環境タイプを取得
		/// </summary>
		public static bool TryGetUseServerEnvironmentType(string targetName, out eServerEnvironmentType useServer)
		{
			var result = false;
			// If no value matches, useServer keeps this default and the method returns false, so
			// callers must check the return value before trusting useServer.
			useServer = eServerEnvironmentType.SEGACLOUD_QA;

			foreach(var target in UseServerMap)
			{
				// Uses exact, case-sensitive string equality: "STAGING" matches, "staging" does
				// not. The break keeps the first match.
				if(target.Value == targetName)
				{
					Debug.Log("OK. " + target.Key + ":" + target.Value);

					useServer = target.Key;
					result = true;

					break;
				}
			}

			return result;
		}

		/// <summary>
		/// アセットバンドルを取得するサーバ名
		/// </summary>
		public static string UseAssetBudleServerName{ get; set; }







		/// <summary>
		/// Forwards both arguments unchanged to CloseApplicationSupport.SaveStatus.
		/// </summary>
		public static void SaveCloseApplicationSupportStatus( CloseApplicationSupport.Status i_status, bool i_visibleSupport )
		{
			CloseApplicationSupport.SaveStatus( i_status, i_visibleSupport );
		}

		/// <summary>
		/// A higher Canvas sorting order draws in front. From back to front the layers are dialogs
		/// 100, fade 110, loading 120, error dialogs 130 and touch 200, so the touch layer sits
		/// above everything else.
		/// </summary>
		public static readonly int CANVAS_SORTING_ORDER_DIALOG		= 100;
		public static readonly int CANVAS_SORTING_ORDER_FADE		= 110;
		public static readonly int CANVAS_SORTING_ORDER_LOADING		= 120;
		public static readonly int CANVAS_SORTING_ORDER_DIALOG_ERROR		= 130;
		public static readonly int CANVAS_SORTING_ORDER_TOUCH		= 200;

        /// <summary>
        /// Clamps into [0, RP_LIMIT]: -5 becomes 0, 1,000,000,000 becomes 999,999,999 and 500 stays
        /// 500.
        /// </summary>
        public static int ClampRpLimit(int rp)
        {
            return Mathf.Clamp(rp, 0, RP_LIMIT);
        }
        private const int RP_LIMIT = 999999999;


        /// <summary>
        /// 静的カード一覧表示のデフォルトのフィルター条件を取得
        /// </summary>
        public static System.Func<ICard, bool> GetStaticCardDefaultFilter()
        {
            // IsLoaded is set only by GeneralSystemDataManager.LoadResource. Until it finishes
            // without error this returns null, so callers must handle a null filter.
            if (GeneralSystemDataManager.Instance.IsLoaded)
            {
                // Returns a delegate bound to the filter manager's method, not the result of
                // calling it.
                return StaticAllCardFilterManager.Instance.GetStaticCardDefaultFilter;
            }

            Debug.LogError("GeneralSystemDataManager.Instance is not Initialized");

            return null;
        }

        #region 友人情報補助
        /// <summary>
        /// The same PlayerPrefs key is used for saving and reading. GetFriendId returns an empty
        /// string when nothing has been saved.
        /// </summary>
        public static readonly string KEY_FRIEND_ID = "KeyFriendId";
        public static void SaveFriendId( string i_friendId)
        {
            PlayerPrefs.SetString( KEY_FRIEND_ID, i_friendId);
            // PlayerPrefs.Save writes the value to storage at once instead of waiting for the
            // application to quit.
            PlayerPrefs.Save();
        }
        public static string GetFriendId()
        {
            return PlayerPrefs.GetString( KEY_FRIEND_ID, string.Empty);
        }
        #endregion
    }
}
