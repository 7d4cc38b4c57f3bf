/*
 * Drives a terminal screen that shows replays in several sub-modes: the player's own latest
 * replay, a top ranker replay, a ranking list, a friend list, the detail of a chosen entry and a
 * deck view. Setup fetches ranker, player and friend replays once, one request at a time, by
 * polling flags that the callbacks set. Initialize then clears the list layout, hooks the scroll
 * item callback and hands the current sub-mode to ChangeContents, which switches every panel. The
 * chosen replay is shared through GameDataManager.SelectReplay, which GotoDetail, the menu
 * handlers and the back handler set or clear.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alralin.Modules.Managers;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.MatchMaking.Data;
using DeckEdit;
using Alralin.Modules;
using UniRx;
using General;
using Mission;


namespace Terminal
{
	public class ReplayController : TerminalControllerBase
	{
        #region SerializeField
		[SerializeField][Tooltip("タイトル")]
		private Image m_Title;

		[SerializeField][Tooltip("リプレイメニューボタン")]
		private List<Button> m_Buttons = new List<Button>();

		[SerializeField][Tooltip("リプレイ詳細")]
		private ReplayDetailItem m_Detail;
	
        [SerializeField][Tooltip("スクロールビュー") ]
		private GameObject m_ScrollView;

		[SerializeField][Tooltip("リスト配置用")]
		private GameObject m_Layout;

		[SerializeField][Tooltip("再利用スクロール")]
		private UtilInfiniteScroll m_InfiniteScroll;

		[SerializeField][Tooltip("アイテム制御")]
		private UtilItemControllerLimited m_ScrollItemController;

		[SerializeField][Tooltip("リプレイリストのプレハブ")]
		private GameObject m_ReplayItem;

		[SerializeField][Tooltip("準備中アクティス")]
		private GameObject m_Actis;
        
		[SerializeField][Tooltip("デッキ確認")]
		private GameObject m_DeckPrefab;
		#endregion

		private DeckViewOtherController m_Deck;
		private ReplayInfo m_Player;
		private ReplayInfo m_Top;
		/// <summary>
		/// Index into SelectReplay.Players of the player whose deck the REPLAY_DECK view builds;
		/// OnClickDeckView sets it before switching.
		/// </summary>
		private int m_SelectPlayer;
		
		/// <summary>
		/// Sub-mode that was active before the last ChangeContents; back from REPLAY_DECK returns
		/// to it.
		/// </summary>
		private eSubMode m_SubPrev = eSubMode.REPLAY_MAX;
		/// <summary>
		/// Ranking replays after the first non-empty one, which goes to m_Top instead.
		/// </summary>
		private List<ReplayInfo> m_Ranker = new List<ReplayInfo>();
		/// <summary>
		/// Friend replays, newest first, with repeated player pairs removed.
		/// </summary>
		private List<ReplayInfo> m_Friend = new List<ReplayInfo>();


		/// <summary>
		/// Runs once per instance; the three fetches run one after another, each finishing before
		/// the next starts.
		/// </summary>
		public override IEnumerator Setup()
		{
			if (m_IsInitialized){
				yield break;
			}

			yield return GetReplayRanker();
			yield return GetReplayPlayer();
			yield return GetReplayFriend();

			m_IsInitialized = true;
		}

		public override void Initialize()
		{
			StartCoroutine(InitializeList());
		}

		/// <summary>
		/// Waits one frame, then empties the list layout before showing the current sub-mode.
		/// </summary>
		private IEnumerator InitializeList()
		{
			yield return null;
			
			foreach (Transform tf in m_Layout.transform){
				UnityEngine.Object.Destroy(tf.gameObject);
			}
            m_ScrollItemController.OnActionUpdateItem = OnActionUpdateItem;
			m_ScrollView.SetActive(true);

			// In TOP_MAIN the player's own replay becomes the selection, so the detail panel shows
			// it.
			if (SubMode == eSubMode.TOP_MAIN){
				SingletonMonoBehaviour<GameDataManager>.Instance.SelectReplay = m_Player;
			}
			ChangeContents(SubMode);
		}

		/// <summary>
		/// Detail views go back to the list they came from, ranking-origin details leave for the
		/// RANKING menu, and the deck view restores the footer and returns to m_SubPrev; any other
		/// mode clears the selection and goes to TOP.
		/// </summary>
		public override void OnClickBack()
		{		
            switch (SubMode) {
            case eSubMode.REPLAY_FRIEND:
                // フレンドリスト
                ChangeContents(eSubMode.TOP_AVATER);
                break;
            case eSubMode.TOP_MAX:
                // ランキング
                ChangeContents(eSubMode.TOP_MESSAGE);
                break;
            case eSubMode.REPLAY_RANKING_AGENT:
                // ランキング
                SingletonMonoBehaviour<TerminalController>.Instance.SetNextMode(eTerminalMenu.RANKING, eSubMode.TOP_MESSAGE);
                break;
            case eSubMode.REPLAY_RANKING_WIN:
                // 歴戦のつわもの
                SingletonMonoBehaviour<TerminalController>.Instance.SetNextMode(eTerminalMenu.RANKING, eSubMode.TOP_AVATER);
                break;
			case eSubMode.REPLAY_DECK:
                // デッキ確認
				SingletonMonoBehaviour<TerminalController>.Instance.SetVisibleFooter(true);
				ChangeContents(m_SubPrev);
                break;

            default:
                SingletonMonoBehaviour<GameDataManager>.Instance.SelectReplay = null;
                SingletonMonoBehaviour<TerminalController>.Instance.SetNextMode(eTerminalMenu.TOP, eSubMode.TOP_MAIN);
				break;
            }
		}

		// 各モードの詳細を表示
		private void ChangeContents(eSubMode i_nextMode)
		{
			// Recorded before SubMode changes so the deck view's back can return here.
			m_SubPrev = SubMode;
			SubMode = i_nextMode;

			// The deck view switches without the fade-in.
			if (SubMode != eSubMode.REPLAY_DECK) {
                if (!SingletonMonoBehaviour<FadeManager>.Instance.IsFadeClear()) {
                    SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(0.2f, null);
                }				
			}

			// タイトル
            DeckEditHelper.LoadSpriteAsObservable(TerminalDefine.TEXTURE_PATH_TERMINAL_WINDOW, TerminalDefine.SPRITE_NAME_REPLAY_TITLE[(int)SubMode])
				.Subscribe(sprite => {
					m_Title.sprite = sprite;
			}).AddTo(this);


			// Every tab is re-enabled, then the case below disables the one for the current
			// section.
			m_Buttons.ForEach( button => {
				button.interactable = true;
			});

			// All three panels are hidden first; each case turns on at most one of them, or
			// m_Actis when there is nothing to show.
			m_Detail.gameObject.SetActive(false);
            m_ScrollView.SetActive(false);
			m_Actis.SetActive(false);

			var selected = SingletonMonoBehaviour<GameDataManager>.Instance.SelectReplay;

			switch (SubMode)
			{
				case eSubMode.TOP_MAIN:
					// プレイヤーの戦歴
					m_Buttons[0].interactable = false;
					if(selected == null) {
					    m_Actis.SetActive(true);
					} else {
						m_Detail.gameObject.SetActive(true);
						m_Detail.SetParam(SubMode, selected);
					}
					break;

				// Reads m_Top directly rather than the shared selection.
				case eSubMode.TOP_NAME:
					// リプレイ　歴代最強
					m_Buttons[1].interactable = false;
					if(m_Top == null)  {
					    m_Actis.SetActive(true);
					} else {
						m_Detail.gameObject.SetActive(true);
						m_Detail.SetParam(SubMode, m_Top);
					}
					break;

				case eSubMode.TOP_MESSAGE:
					// リプレイ　ランキング
					m_Buttons[2].interactable = false;
					// List modes show the scroll view only when their list has entries.
					if(m_Ranker.Count == 0) {
					    m_Actis.SetActive(true);
					} else {
						m_ScrollView.SetActive(true);
					}
					break;

				case eSubMode.TOP_MAX:
					// ランキング リプレイ確認
					m_Buttons[2].interactable = false;
					if(selected == null) {
					    m_Actis.SetActive(true);
					} else {
						m_Detail.gameObject.SetActive(true);
						m_Detail.SetParam(SubMode, selected);
					}
					break;

				case eSubMode.TOP_AVATER:
					// フレンド
					m_Buttons[3].interactable = false;
					if(m_Friend.Count == 0) {
					    m_Actis.SetActive(true);
					} else {
						m_ScrollView.SetActive(true);
					}
					break;

				case eSubMode.REPLAY_FRIEND:
					// フレンド リプレイ確認
					m_Buttons[3].interactable = false;
					if(selected == null) {
					    m_Actis.SetActive(true);
					} else {
						m_Detail.gameObject.SetActive(true);
						m_Detail.SetParam(SubMode, selected);
					}
					break;

				// These two detail views disable no tab.
				case eSubMode.REPLAY_RANKING_AGENT:
				case eSubMode.REPLAY_RANKING_WIN:
					// ランキング リプレイ確認　歴戦のつわもの リプレイ確認
                    if (selected == null) {
					    m_Actis.SetActive(true);
					} else {
						m_Detail.gameObject.SetActive(true);
						m_Detail.SetParam(SubMode, selected);
					}
					break;

				case eSubMode.REPLAY_DECK:
                    SingletonMonoBehaviour<TerminalController>.Instance.SetVisibleFooter(false);
					// The deck view is built from SelectReplay, so a selection must exist here;
					// its close callback destroys it and runs OnClickBack while still in
					// REPLAY_DECK, which returns to m_SubPrev.
					m_Deck = UnityEx.CreateAddChild(gameObject, m_DeckPrefab, true).GetComponentInChildren<DeckViewOtherController>();
					PlayerData data = SingletonMonoBehaviour<GameDataManager>.Instance.SelectReplay.Players[m_SelectPlayer];
					PlayerDeckInfo info = new PlayerDeckInfo(data.Name, data.Stats.Rank, data.Deck);
					StartCoroutine(m_Deck.Initialize(info, () => {
						Destroy(m_Deck.gameObject);
						m_Deck = null;
						OnClickBack();
					}));
					break;
			}

			// When content is shown the infinite scroll is rebuilt; ListItemMax changes only in
			// the two list modes and keeps its last value elsewhere.
			if(!m_Actis.activeSelf) {
				if (SubMode == eSubMode.TOP_AVATER){
					m_ScrollItemController.ListItemMax = m_Friend.Count;
				} else if (SubMode == eSubMode.TOP_MESSAGE){
					m_ScrollItemController.ListItemMax = m_Ranker.Count;
				}

				foreach (Transform t in m_Layout.transform){
					Destroy(t.gameObject);
				}

				m_InfiniteScroll.ResetParam();
				m_InfiniteScroll.Setup(true, 2, true, 0);
			}

			// After any switch, a completed mission opens the mission dialog, with an empty action
			// passed to it.
			if (SingletonMonoBehaviour<MissionManager>.Instance.IsCompletedMission())
			{
				// ミッションダイアログ.
				var comp = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogMission;
				comp.SetAction(null, () =>
					{
					});
				comp.OpenMissionWindow();
			}
		}

		/// <summary>
		/// Fills one scroll slot: its old children are destroyed and one ReplayListItem is made for
		/// entry i_itemCount of the list that matches the sub-mode.
		/// </summary>
		private void OnActionUpdateItem(int i_itemCount, GameObject i_obj){
			int index = i_itemCount;
			if(index < 0) index = 0; // スクロールバーを少し動かしたときにindexが-1になる。

			foreach(Transform tf in i_obj.transform){
				Destroy(tf.gameObject);
			}

			List<ReplayInfo> list = null;
			switch (SubMode) {
			case eSubMode.TOP_AVATER  		: list = m_Friend;	break;
			case eSubMode.TOP_MESSAGE 		: list = m_Ranker;	break;
			}

			if(list != null) {
				// Clamps past the end; with 5 entries, index 7 becomes 4.
				if(index >= list.Count ) index = list.Count - 1;

				ReplayInfo info = list[index];
				GameObject obj = UnityEx.CreateAddChild(i_obj, m_ReplayItem, false);
				ReplayListItem reItem = obj.GetComponentInChildren<ReplayListItem>();
				if(reItem != null){
					reItem.SetParam(info);
				}
			}
		}

		// リプレイ ランカー の取得
		private IEnumerator GetReplayRanker()
		{
			m_Top = null;
			m_Ranker.Clear();

			bool isFinished = false;
			List<IReplayMeta> metaList = new List<IReplayMeta>();

			// Only success or an ignorable error sets isFinished; other errors are passed to
			// ErrorLogging.
			ReplayManager.Instance.GetRankingList((meta, ex) => {
				if(ex != null) {
				    if(SingletonMonoBehaviour<ErrorLogging>.Instance.IsIgnoreError(ex.Message)){
						isFinished = true;
					} else {
						SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(ex.Message);
					}
				}else{
					metaList = meta;
					isFinished = true;
				}
			});

			while(!isFinished){
				yield return null;
			}

			for (int i = 0; i < metaList.Count; ++i) {
				isFinished = false;
				// The loop waits for each callback before ++i, so metaList[i] in the lambda still
				// names the requested entry.
				ReplayManager.Instance.GetRankingReplay(metaList[i].ReplayId, (replay, ex) => {
					if(ex != null) {
				        if(SingletonMonoBehaviour<ErrorLogging>.Instance.IsIgnoreError(ex.Message)){
							isFinished = true;
						} else {
							SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(ex.Message);
						}
					}else{
						if(m_Top == null) {
							if(replay != null && replay.History.Count > 0){
								m_Top = TerminalUtility.SetupRankerReplayInfo(replay, metaList[i].Rounds);
							} else {
								m_Top = null;
							}
						} else {
							if(replay != null && replay.History.Count > 0){
								m_Ranker.Add(TerminalUtility.SetupRankerReplayInfo(replay, metaList[i].Rounds));
							}
						}
						isFinished = true;
					}
				});
				while(!isFinished){
					yield return null;
				}
			}
		}

		// リプレイ 自分の戦歴 を取得
		private IEnumerator GetReplayPlayer()
		{
			bool isFinished = false;
		
			ReplayManager.Instance.GetLastUserReplay( (replay, ex) => {
				if(ex != null) {
					if(SingletonMonoBehaviour<ErrorLogging>.Instance.IsIgnoreError(ex.Message)){
						isFinished = true;
						m_Player = null;
					} else {
						SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(ex.Message);
					}
				}else{
					if(replay != null && replay.History.Count > 0){
					m_Player = TerminalUtility.SetupPlayerReplayInfo(replay, GameSettings.UserId);
					} else {
						m_Player = null;
					}
					isFinished = true;
				}
			});
			while(!isFinished){
				yield return null;
			}
		}

		// リプレイ フレンド の取得
		private IEnumerator GetReplayFriend()
		{
			// The friend count is read once here and compared with finishCount after the loop.
			int totalFriend = FriendManager.Instance.Friends.Count;
			int finishCount = 0;
			bool isFinished = false;
			m_Friend.Clear();

			for(int i = 0; i < FriendManager.Instance.Friends.Count; ++i){
				IFriend friend = FriendManager.Instance.Friends[i];
				isFinished = false;

				Debug.Log("userId : " + friend.UserId);

				// Requests run one at a time; only successful and ignorable callbacks advance
				// finishCount.
				ReplayManager.Instance.GetReplay(friend.UserId, (replay, ex) => {

					if(ex != null) {
						if(SingletonMonoBehaviour<ErrorLogging>.Instance.IsIgnoreError(ex.Message)){
							isFinished = true;
							++finishCount;
						} else {
							SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(ex.Message);
						}
					} else {
						Debug.Log("success : " + friend.UserId);
						if(replay != null && replay.History.Count > 0){
							var replayInfo = TerminalUtility.SetupFriendReplayInfo(replay);
							m_Friend.Add(replayInfo);
						}
						++finishCount;
						isFinished = true;
					}
				});

				while(!isFinished){
					yield return null;
				}
			}

			while(finishCount != totalFriend){
				yield return null;
			}
			

			// Newest first, by the CompareYear chain.
			m_Friend.Sort(CompareYear);

			// Removes later entries whose Players[0] and Players[1] Ids match an earlier one in
			// the same order; after the sort the newest is kept. X(p1,p2), Y(p1,p2), Z(p2,p1)
			// leaves X and Z.
			for(int i = 0; i < m_Friend.Count; ++i){
				var left = m_Friend[i].Replay.Players[0].Id;
				var right = m_Friend[i].Replay.Players[1].Id;

				for(int j = i + 1; j < m_Friend.Count;){
					var n_left = m_Friend[j].Replay.Players[0].Id;
					var n_right = m_Friend[j].Replay.Players[1].Id;

					if(left == n_left && right == n_right){
						m_Friend.RemoveAt(j);
					}else{
						++j;
					}
				}
			}
		}

		/// <summary>
		/// The current list mode picks its detail mode: friends go to REPLAY_FRIEND, ranking to
		/// TOP_MAX, anything else to TOP_MAIN.
		/// </summary>
		public void GotoDetail(ReplayInfo i_replay){
			SingletonMonoBehaviour<GameDataManager>.Instance.SelectReplay = i_replay;
			if (SubMode == eSubMode.TOP_AVATER){
				ChangeContents(eSubMode.REPLAY_FRIEND);
			} else if (SubMode == eSubMode.TOP_MESSAGE){
				ChangeContents(eSubMode.TOP_MAX);
			} else {
				ChangeContents(eSubMode.TOP_MAIN);
			}
		}

        /// <summary>
        /// Maps the sub-mode to a GameDataManager terminal mode; sub-modes not listed keep
        /// REPLAY_PLAYER.
        /// </summary>
        public void SetReplayMode() {
            GameDataManager.eTerminalMode mode = GameDataManager.eTerminalMode.REPLAY_PLAYER;

            switch (SubMode) {
                case eSubMode.TOP_MAIN:
			        mode = GameDataManager.eTerminalMode.REPLAY_PLAYER;
                    break;
                
                case eSubMode.REPLAY_FRIEND:
                    mode = GameDataManager.eTerminalMode.REPLAY_FRIEND;
                    break;

                case eSubMode.TOP_MAX:
                    mode = GameDataManager.eTerminalMode.REPLAY_RANKER;
                    break;

                case eSubMode.TOP_NAME:
                    mode = GameDataManager.eTerminalMode.REPLAY_TOP;
                    break;
            }

            SingletonMonoBehaviour<GameDataManager>.Instance.TerminalMode = mode;
        }

		/// <summary>
		/// The index is stored first because the REPLAY_DECK case reads it.
		/// </summary>
		public void OnClickDeckView(int i_Index){
			m_SelectPlayer = i_Index;
			ChangeContents(eSubMode.REPLAY_DECK);
		}

		public void OnClickReplayPlayer() {
			Debug.Log("OnClickReplayPlayer");
            SingletonMonoBehaviour<GameDataManager>.Instance.SelectReplay = m_Player;
            ChangeContents(eSubMode.TOP_MAIN);
        }

		/// <summary>
		/// Sets the selection to m_Top as well, though TOP_NAME shows m_Top directly.
		/// </summary>
		public void OnClickReplayTop() {
			Debug.Log("OnClickReplayTop");
            SingletonMonoBehaviour<GameDataManager>.Instance.SelectReplay = m_Top;
            ChangeContents(eSubMode.TOP_NAME);
        }

		public void OnClickReplayRanker() {
			Debug.Log("OnClickReplayRanker");
            ChangeContents(eSubMode.TOP_MESSAGE);
        }

		public void OnClickReplayFriend() {
			Debug.Log("OnClickReplayFriend");
			ChangeContents(eSubMode.TOP_AVATER);
        }

		/// <summary>
		/// Each step subtracts a from b, so newer dates sort first; a in month 3 and b in month 5
		/// of the same year give 2, placing b first. Ties fall through to the next field.
		/// </summary>
		private int CompareYear(ReplayInfo a, ReplayInfo b){
			var res = b.Replay.Date.Year - a.Replay.Date.Year;
			if(res != 0){
				return res;
			}
			return CompareMonth(a, b);
		}

		private int CompareMonth(ReplayInfo a, ReplayInfo b){
			var res = b.Replay.Date.Month - a.Replay.Date.Month;
			if(res != 0){
				return res;
			}
			return CompareDay(a, b);
		}

		private int CompareDay(ReplayInfo a, ReplayInfo b){
			var res = b.Replay.Date.Day - a.Replay.Date.Day;
			if(res != 0){
				return res;
			}
			return CompareHour(a, b);
		}

		private int CompareHour(ReplayInfo a, ReplayInfo b){
			var res = b.Replay.Date.Hour - a.Replay.Date.Hour;
			if(res != 0){
				return res;
			}
			return CompareMinute(a, b);
		}

		private int CompareMinute(ReplayInfo a, ReplayInfo b){
			var res = b.Replay.Date.Minute - a.Replay.Date.Minute;
			if(res != 0){
				return res;
			}
			return CompareSecond(a, b);
		}

		/// <summary>
		/// Replays in the same second compare equal, and List.Sort does not keep their order.
		/// </summary>
		private int CompareSecond(ReplayInfo a, ReplayInfo b){
			var res = b.Replay.Date.Second - a.Replay.Date.Second;
			return res;
		}
	}
}
