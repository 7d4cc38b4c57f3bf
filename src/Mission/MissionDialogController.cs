/*
 * Drives the mission dialog: opening it, switching between the daily and normal tabs, and running
 * a chain that collects completed missions one at a time. OpenMissionWindow wires the buttons,
 * picks the first tab and m_Mode, and after the open animation OpenFinish starts CollectMission
 * whenever m_Mode is not 0. Each collect sends a server request, plays the agent animation on the
 * daily tab and then the complete animation, after which CheckCompletedMission stops, collects the
 * next mission on the same tab, or switches to the normal tab after one second. CloseMissionWindow
 * plays the out animation, resets the windows and runs the close callback.
 */
using DG.Tweening;
using Mission;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

namespace Mission
{
	/// <summary>
	/// ミッションのウィンドウを制御するやつだよ、いけ！
	/// </summary>
	public class MissionDialogController : MonoBehaviour
	{
		/// <summary>
		/// Indexed by the integer value of eMissionType, so the list order must follow the enum.
		/// </summary>
		[Tooltip("ウィンドウ情報")][SerializeField] private List<GameObject> m_WindowList = new List<GameObject>();
		[Tooltip("閉じるボタン")][SerializeField] private Button m_BackButton = null;
		[Tooltip("全画面フィルター")][SerializeField]
		private GameObject m_Filter = null;
		[Tooltip("アニメーション")][SerializeField]
		private Animator m_Animator = null;
		/// <summary>
		/// Indexed by eMissionType like m_WindowList, so tab i belongs to window i.
		/// </summary>
		[Tooltip("タブボタン")][SerializeField] private List<Button> m_TabButton = new List<Button>();
		[Tooltip("アクティス")][SerializeField]
		private GameObject m_Actis = null;
		[Tooltip("吹き出しテキスト")][SerializeField]
		private Text m_ActisText = null;
		[Tooltip("お知らせマーク")][SerializeField]
		private GameObject m_NoticeIcon = null;

		/// <summary>
		/// Set through SetAction; OpenFinish runs the open callback, CloseFinish runs the close
		/// callback and then clears both.
		/// </summary>
		private UnityEngine.Events.UnityAction m_ActionOpen = null;
		private UnityEngine.Events.UnityAction m_ActionClose = null;

		/// <summary>
		/// 0 leaves the dialog to the user and hides the filter after opening; 1 keeps the filter
		/// up while missions are collected; 2 is held during the one-second wait before a tab
		/// switch.
		/// </summary>
		private int m_Mode = 0;
		/// <summary>
		/// Counts complete animations started since the last reset; CheckCompletedMission turns
		/// normal pages every three collections with it.
		/// </summary>
		private int m_NormalCollectCount = 0;

		/// <summary>
		/// Tab currently shown; CollectMission and both animation starters pick their window from
		/// m_WindowList with it.
		/// </summary>
		private eMissionType m_ActiveWindow = eMissionType.Daily;

		private Action m_NextAction = null;

		private void Start()
		{
		}

		/// <summary>
		/// Runs on every open and ends by deactivating the game object, which OpenMissionWindow
		/// activates again right after.
		/// </summary>
		private void Initialize()
		{
			SingletonMonoBehaviour<MissionManager>.Instance.SetupMission();
			m_WindowList[(int)eMissionType.Normal].SafeGetComponent<MissionWindowNormal>().SetInitialized(false);

			// 閉じる
			m_BackButton.OnClickAsObservable().Subscribe(_ =>
			{
				OnClickClose();
			}).AddTo(this);

			// 全画面フィルター
			if (m_Filter)
			{
				m_Filter.SetActive(false);
			}

			// 日替わり
			m_TabButton[(int)eMissionType.Daily].onClick.RemoveAllListeners();
			// Existing listeners are removed first, so repeated opens leave one click handler per
			// tab.
			m_TabButton[(int)eMissionType.Daily].onClick.AddListener(() =>
			{
				SetTabActivation(eMissionType.Daily);
			});

			// 定常
			m_TabButton[(int)eMissionType.Normal].onClick.RemoveAllListeners();
			m_TabButton[(int)eMissionType.Normal].onClick.AddListener(() =>
			{
				SetTabActivation(eMissionType.Normal);
			});

			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// Hides every window and enables every tab, then shows only the chosen window and disables
		/// only its tab, so the active tab cannot be clicked again.
		/// </summary>
		public void SetTabActivation(eMissionType i_type)
		{
			int index = (int)i_type;

			// ウィンドウ全非表示
			m_WindowList.ForEach(window =>
			{
				window.SetActive(false);
			});

			// タブボタン全利用可能
			m_TabButton.ForEach(button =>
			{
				button.interactable = true;
			});

			// 指定したウィンドウだけ表示
			m_WindowList[index].SetActive(true);

			// ボタン制御
			m_TabButton[index].interactable = false;

			// 定常ならページを強制かもしれないので戻すｗ
			if (i_type == eMissionType.Normal)
			{
				var window = m_WindowList[index].SafeGetComponent<MissionWindowNormal>();
				if (window != null)
				{
					window.Setup();
				}
			}

			m_ActiveWindow = i_type;

			// アクティス更新
			UpdateActis(i_type);
		}

		IEnumerator TestState(int i_index)
		{
			yield return null;
			yield break;
		}

		/// <summary>
		/// ミッションウィンドウを開く
		/// </summary>
		public void OnClickOpen()
		{
			OpenMissionWindow();
		}

		/// <summary>
		/// ミッションウィンドウを閉じる
		/// </summary>
		public void OnClickClose()
		{
			CloseMissionWindow();
		}

		/// <summary>
		/// ダイアログが開閉中かどうか
		/// </summary>
		/// <returns></returns>
		public bool IsOpenWindow()
		{
			// Stays true during the close animation, because the object is only deactivated in
			// CloseFinish.
			return this.gameObject.activeSelf;
		}

		/// <summary>
		/// アクションを設定する
		/// </summary>
		/// <param name="i_Action"></param>
		public void ActionSet(Action i_Action)
		{
			// The handler reads the field at click time, so it runs the action from the latest
			// call.
			m_NextAction = i_Action;

			m_TabButton[(int)eMissionType.Daily].OnClickAsObservable().Subscribe(_ =>
			{
				this.m_NextAction();
			}).AddTo(this);
		}

		public void SetAction(UnityEngine.Events.UnityAction i_Open = null, UnityEngine.Events.UnityAction i_Close = null)
		{
			m_ActionOpen = i_Open;
			m_ActionClose = i_Close;
		}

		/// <summary>
		/// ミッションウィンドウを開く
		/// </summary>
		public void OpenMissionWindow()
		{
			// Opening is skipped while the object is active, including while the close animation
			// is still playing.
			if (this.gameObject.activeSelf)
			{
				return;
			}

			Initialize();

			SingletonMonoBehaviour<MissionManager>.Instance.SortList();

			// メッセージウィンドウを開いている状態だと一生、ミッションウィンドウがメッセージウィンドウの下になるので
			transform.parent.SetAsLastSibling();

			// Initialize left the object inactive; after this pair it is active.
			this.gameObject.SetActive(false);
			this.gameObject.SetActive(true);

			this.transform.SetAsLastSibling();

			// パックゲットのときにカメラ切り替わったままだから、ミッションとかが欠ける
			SingletonMonoBehaviour<General.CommonDialogManager>.Instance.SetCamea();

			// ウィンドウの更新
			for (int i = 0; i < m_WindowList.Count; i++)
			{
				// Window i is initialized as the mission type with the same integer value.
				var window = m_WindowList[i].SafeGetComponent<MissionWindowBase>();

				eMissionType type = (eMissionType)i;
				window.Initialize(type);

				// 日替わりはパックの用意をしておく
				if (i == 0)
				{
					// Index 0 is treated as the daily window, so its component is also fetched as
					// MissionWindowDaily.
					var windowDaily = m_WindowList[i].SafeGetComponent<MissionWindowDaily>();
					windowDaily.SetupAgent();
				}

				// ウィンドウ開いた時に表示位置を初期化するのだ
				window.ResetPosition();

				// 完了コンプリートは最初から表示するのだ
				window.IsNew = false;
			}

			// お知らせアイコンの表示切替
			m_NoticeIcon.SetActive(SingletonMonoBehaviour<MissionManager>.Instance.IsVisibleNoticeIcon());

			// 達成済みのミッションがあるかのチェック
			MissionParam completeParam = SingletonMonoBehaviour<MissionManager>.Instance.GetCompletedMission();
			// eMissionType.Max serves as the marker for no completed mission.
			if (completeParam != null)
			{
				m_ActiveWindow = completeParam.type;
			}
			else
			{
				m_ActiveWindow = eMissionType.Max;
			}

			// With nothing to collect the dialog opens in mode 0, on the daily tab once the
			// tutorial missions are complete and on the normal tab otherwise; with a completed
			// mission it opens in mode 1 on that mission's tab.
			if (m_ActiveWindow == eMissionType.Max)
			{
				if (SingletonMonoBehaviour<MissionManager>.Instance.IsCompletedTutorialMission())
				{
					// 日替わり
					m_Mode = 0;
					m_ActiveWindow = eMissionType.Daily;
				}
				else
				{
					// 定常
					m_Mode = 0;
					m_ActiveWindow = eMissionType.Normal;
				}
			}
			else
			{
				// 嘘演出
				m_Mode = 1;
			}

			// 定常受け取りの場合、ウィンドウ切り替わりに定常受け取りしてないと残る
			m_NormalCollectCount = 0;

			SetTabActivation(m_ActiveWindow);

			// アクティス更新
			UpdateActis(m_ActiveWindow);

			// 全画面フィルター
			m_Filter.SetActive(true);

			// 表示音
			SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play(General.CommonSEManager.CueId.kDialogOpen);

			// The completion intro animation runs only in mode 1; either way OpenFinish waits
			// until animator layer 0 finishes.
			if (m_Mode == 1)
			{
				m_Animator.Play("MissionWindow_Comp_In");
			}
			StartCoroutine(WaitForWindowAnimation(OpenFinish));
		}

		/// <summary>
		/// 通信開始
		/// </summary>
		private void StartConnection()
		{
			StartCoroutine(CollectMission());
		}

		/// <summary>
		/// 受け取り
		/// </summary>
		/// <returns></returns>
		private IEnumerator CollectMission()
		{
			// Set only by the server callback; the loop below polls it every frame.
			bool isFinished = false;

			MissionParam mission = SingletonMonoBehaviour<MissionManager>.Instance.GetCompletedMission();
			if (mission != null)
			{
				SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Open(General.LoadingWindowManager.OpenType.CONNECTING);

				// Every type other than Daily is sent as the normal category.
				string category = mission.type == eMissionType.Daily ? "daily" : "normal";

				Alralin.Modules.Managers.UserDataManager.Instance.Missions.Collect(mission.id, category, (reward, ex) =>
				{
					Debug.Log("MissionId=" + mission.id + ", Category=" + category);
					// An error outside the ignore list goes to the network error handler and
					// leaves isFinished false, so this coroutine keeps waiting with the loading
					// window open; an ignored error continues like a success.
					if (ex != null)
					{
						bool ignoreError = SingletonMonoBehaviour<General.ErrorLogging>.Instance.IsIgnoreError(ex.Message);
						if (ignoreError == false)
						{
							SingletonMonoBehaviour<General.ErrorLogging>.Instance.OnNetworkErrorFromErrorList(ex.Message);
						}
						else
						{
							isFinished = true;
						}
					}
					else
					{
						isFinished = true;
					}
				});

				while (isFinished == false)
				{
					yield return null;
				}

				SingletonMonoBehaviour<General.LoadingWindowManager>.Instance.Close();
			}

			// Reached whether or not a mission was found, so the animations also run when none was
			// pending.
			if (m_ActiveWindow == eMissionType.Daily)
			{
				// 日替わりなら…、エージェントアニメーション
				StartAgentAnim();
			}
			else
			{
				// ちがう場合は、完了アニメーション
				StartCompleteAnim();
			}

			yield break;
		}

		/// <summary>
		/// エージェントアニメーションを開始する
		/// </summary>
		private void StartAgentAnim()
		{
			Debug.Log("[Reward] StartAgentAnim");
			// The agent animation calls StartCompleteAnim when it ends, so daily collects get both
			// animations.
			StartCoroutine(m_WindowList[(int)m_ActiveWindow].SafeGetComponent<MissionWindowDaily>()
				.PlayAgentAnim(StartCompleteAnim));
		}

		/// <summary>
		/// 完了アニメーションを開始する
		/// </summary>
		public void StartCompleteAnim()
		{
			Debug.Log("[Reward] StartCompleteAnim");
			// Counted before the animation starts, so after the third collection
			// CheckCompletedMission sees 3.
			++m_NormalCollectCount;
			StartCoroutine(m_WindowList[(int)m_ActiveWindow]
				.SafeGetComponent<MissionWindowBase>()
				.PlayCompleteAnim(CheckCompletedMission));
		}

		/// <summary>
		/// 達成済みのミッションのチェック
		/// </summary>
		public void CheckCompletedMission()
		{
			// No completed mission ends the chain and hides the filter; one on the active tab is
			// collected at once; one on another tab waits one second in mode 2, then
			// WaitWindowSwitch moves to the normal tab and collects there.
			MissionParam mission = SingletonMonoBehaviour<MissionManager>.Instance.GetCompletedMission();
			if (mission == null)
			{
				// 達成したミッションが無くなるのでフィルター非表示
				m_Mode = 0;
				m_Filter.SetActive(false);
			}
			else if (mission.type == m_ActiveWindow)
			{	// 同カテゴリなら受け取り処理までシームレスに繋げる
				// 定常が3件ごとにページが進むので、そのチェック
				if (mission.type == eMissionType.Normal && (m_NormalCollectCount % 3 == 0))
				{	// 調度3件で割り切れたらページ切り替え
					MissionWindowNormal window = m_WindowList[(int)eMissionType.Normal].SafeGetComponent<MissionWindowNormal>();
					if (window)
					{
						// One page past the finished groups of three: a count of 3 gives page 2
						// and 6 gives page 3.
						int page = m_NormalCollectCount / 3 + 1;
						window.MovePage(page);

						// ユーザーアクション禁止に。通信スタート
						m_Mode = 1;
						StartConnection();
					}
				}
				else
				{	// ユーザーアクション禁止に。通信スタート
					m_Mode = 1;
					StartConnection();
				}
			}
			else
			{
				m_Mode = 2;
				// カテゴリ変換
				Observable.Timer(TimeSpan.FromSeconds(1)).Subscribe(_ =>
				{
					WaitWindowSwitch();
				}).AddTo(this);
			}
		}

		/// <summary>
		/// ウィンドウの切り替わりまで待つ
		/// </summary>
		private void WaitWindowSwitch()
		{
			// The count restarts because pages are counted from the tab switch.
			m_Mode = 1;

			// 定常受け取りの場合、ウィンドウ切り替わりに定常受け取りしてないと残る
			m_NormalCollectCount = 0;

			// 定常のみに切り替え
			SetTabActivation(eMissionType.Normal);

			// 通信開始
			StartConnection();
		}

		/// <summary>
		/// ユーザー操作解除待ち
		/// </summary>
		public void WaitUserAction()
		{
			// 定常のみに切り替え
			SetTabActivation(eMissionType.Normal);

			// イベントハンドラのトリガー解除
			EventTrigger filter = m_Filter.GetComponent<EventTrigger>();
			if (filter != null)
			{
				// Only PointerClick entries leave the filter's EventTrigger; other trigger types
				// stay.
				filter.triggers.RemoveAll(listener => { return listener.eventID == EventTriggerType.PointerClick; });
			}

			// ユーザーアクションに戻す
			m_Mode = 1;
			m_NormalCollectCount = 0;

			// 通信開始
			StartConnection();
		}

		/// <summary>
		/// ミッションウィンドウを閉じる処理
		/// </summary>
		public void CloseMissionWindow()
		{
			// Without an animator the dialog closes at once; with one, CloseFinish waits for the
			// out animation.
			if (m_Animator != null)
			{
				m_Animator.Play("MissionWindow_Out");
				StartCoroutine(WaitForWindowAnimation(CloseFinish));
			}
			else
			{
				CloseFinish();
			}
		}

		/// <summary>
		/// ウィンドウのアニメーション終了待ち
		/// </summary>
		/// <param name="i_Action"></param>
		/// <returns></returns>
		private IEnumerator WaitForWindowAnimation(UnityEngine.Events.UnityAction i_Action)
		{
			// One frame is skipped so the state started by Animator.Play is active before layer 0
			// is polled.
			yield return null;
			while (m_Animator.IsAnimationEnd(0) == false)
			{
				yield return null;
			}
			if (i_Action != null)
			{
				i_Action();
			}
			yield break;
		}

		/// <summary>
		/// ダイアログを開いた後の処理
		/// </summary>
		private void OpenFinish()
		{
			// Mode 0 hands control to the user; any other mode keeps the filter up and starts the
			// collection chain.
			if (m_Mode == 0)
			{
				m_Filter.SetActive(false);
			}
			else
			{
				m_Filter.SetActive(true);
				StartConnection();
			}

			if (m_ActionOpen != null)
			{
				m_ActionOpen();
			}
		}

		/// <summary>
		/// ダイアログを閉じた後の処理
		/// </summary>
		private void CloseFinish()
		{
			m_WindowList.ForEach(window =>
			{
				var missionWindow = window.SafeGetComponent<MissionWindowBase>();
				if (missionWindow != null)
				{
					missionWindow.Reset();
				}
			});

			if (this.gameObject != null)
			{
				this.gameObject.SetActive(false);
			}
			
			if (m_ActionClose != null)
			{
				m_ActionClose();
			}
			
			// Both callbacks are cleared, so each open needs a new SetAction call to have them.
			m_ActionOpen = null;
			m_ActionClose = null;
		}

		/// <summary>
		/// アクティスの情報を更新
		/// </summary>
		public void UpdateActis(eMissionType i_type)
		{
			int id = 0;
			// Mode 1 shows message 2 and a new window shows 3; otherwise a roll of 0 to 4 picks
			// message 0 for daily or 1 for normal on 0, else rand + 3, so a roll of 2 gives 5 and
			// rolls 1 to 4 give 4 to 7.
			if (m_Mode == 1)
			{
				id = 2;
			}
			else
			{
				if (m_WindowList[(int)i_type].SafeGetComponent<MissionWindowBase>().IsNew)
				{
					id = 3;
				}
				else
				{
					int resultId = 0;
					int rand = UnityEngine.Random.Range(0, 5);
					if (rand == 0)
					{
						// 通常メッセージ
						resultId = i_type == eMissionType.Daily ? 0 : 1;
					}
					else
					{
						// アイコンの種類によるメッセージ
						resultId = rand + 4 - 1;
					}

					id = resultId;
				}
			}

			// アクティス更新
			m_Actis.SetActive(false);
			// Deactivating first means the bubble object is freshly enabled on every update.
			m_Actis.SetActive(true);
			m_ActisText.text = SingletonMonoBehaviour<MissionManager>.Instance.ActisDataList[id].message;
		}
	}
}
