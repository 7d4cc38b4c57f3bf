/*
 * Drives the top menu's first-visit flow. While the tutorial-complete PlayerPrefs key is absent,
 * Start adds a tutorial UI panel and Initialize opens the matching character window; both choose
 * by the same ordered checks of GameDataManager.TopMode and the sequence keys. Once a window
 * finishes, control passes through OpenRewardWindow or OpenTutorialWindow into a timed chain:
 * daily info, friend bonus, daily missions, then a one-off popup. Static flags on TopMenuDefine
 * keep each step from repeating, and the shared mask blocks input while the chain runs.
 */
using DeckEdit;
using General;
using Mission;
using System.Collections;
using SystemTutorial;
using TopMenu;
using UniRx;
using UnityEngine;

namespace TopMenu
{
	public class TopMenuTutorialManager : SingletonMonoBehaviour<TopMenuTutorialManager>, ITutorialManager
	{
		[SerializeField]
		private GameObject canvas;
		[SerializeField]
		private GameObject actisWindow;
		[SerializeField]
		private GameObject topMenuBattleTutorialClearActisWindow;
		[SerializeField]
		private GameObject topMenuBattleTutorialSkipActisWindow;
		[SerializeField]
		private GameObject tutorialUIPanel;
		[SerializeField]
		private GameObject topMenuBattleTutorialClearUIPanel;
		[SerializeField]
		private GameObject topMenuBattleTutorialSkipUIPanel;
		[SerializeField]
		private CanvasGroup mask;
		[SerializeField]
		private GameObject dialogPresentInfo;

		private bool m_needVerup1stDayPop;

		public CanvasGroup Mask
		{
			get { return mask; }
		}

		private void Start()
		{
			// Runs the mission-based catch-up before the tutorial key is read below, so a
			// completed start mission skips the tutorial panel on this same visit.
			if (!TutorialMissonChecker.IsChecked())
			{
				new TutorialMissonChecker().CheckCompleted();
			}

			if (PlayerPrefs.HasKey(TopMenuDefine.COMPLETE_TUTORIAL_KEY) == false)
			{
				// Keep this branch order identical to Initialize so that the panel added here
				// belongs to the window opened there.
				if (GameDataManager.Instance.TopMode == GameDataManager.eTopMode.TUTORIAL_CLEAR)
				{
					UnityEx.CreateAddChild(canvas, topMenuBattleTutorialClearUIPanel, false);
				}
				else if (GameDataManager.Instance.TopMode == GameDataManager.eTopMode.TUTORIAL_SKIP)
				{
					UnityEx.CreateAddChild(canvas, topMenuBattleTutorialSkipUIPanel, false);
				}
				else if (ActisWindowSequenceManager.Instance.HasKey("TopMenu"))
				{
					UnityEx.CreateAddChild(canvas, tutorialUIPanel, false);
				}
				else if (ActisWindowSequenceManager.Instance.HasKey("TopMenuBattleTutorialClear"))
				{
					UnityEx.CreateAddChild(canvas, topMenuBattleTutorialClearUIPanel, false);
				}
				else if (ActisWindowSequenceManager.Instance.HasKey("TopMenuBattleTutorialSkip"))
				{
					UnityEx.CreateAddChild(canvas, topMenuBattleTutorialSkipUIPanel, false);
				}
				else
				{
					UnityEx.CreateAddChild(canvas, tutorialUIPanel, false);
				}
			}
		}

		public void Initialize()
		{
			// 1日1回限定新仕様ダイアログ表示チェック
			if (TopMenuDefine.isVerupPopRead == false) {
				CheckVerupDayPopup();
			}

			if (PlayerPrefs.HasKey(TopMenuDefine.COMPLETE_TUTORIAL_KEY) == false)
			{
				if (General.GameDataManager.Instance.TopMode == General.GameDataManager.eTopMode.TUTORIAL_CLEAR) {
					ActisWindow window = OpenWindow("TopMenuBattleTutorialClear", topMenuBattleTutorialClearActisWindow);
					window.CharactorAnimationHandlerManager.ActisOutAction = () => {
						OpenRewardWindow();
					};
				}
				else if (General.GameDataManager.Instance.TopMode == General.GameDataManager.eTopMode.TUTORIAL_SKIP) {
					ActisWindow window = OpenWindow("TopMenuBattleTutorialSkip", topMenuBattleTutorialSkipActisWindow);
					window.CharactorAnimationHandlerManager.ActisOutAction = () => {
						OpenRewardWindow();
					};
				}
				else if (ActisWindowSequenceManager.Instance.HasKey("TopMenu")) {
					OpenTutorialWindow();
				}
				else if (ActisWindowSequenceManager.Instance.HasKey("TopMenuBattleTutorialClear")) {
					ActisWindow window = OpenWindow("TopMenuBattleTutorialClear", topMenuBattleTutorialClearActisWindow);
					window.CharactorAnimationHandlerManager.ActisOutAction = () => {
						OpenRewardWindow();
					};
				}
				else if (ActisWindowSequenceManager.Instance.HasKey("TopMenuBattleTutorialSkip")) {
					ActisWindow window = OpenWindow("TopMenuBattleTutorialSkip", topMenuBattleTutorialSkipActisWindow);
					window.CharactorAnimationHandlerManager.ActisOutAction = () => {
						OpenRewardWindow();
					};
				}
				else {
					OpenTutorialWindow();
				}
			}
			else {
				OpenNoticeWindow();
			}
		}

		private void CheckVerupDayPopup()
		{
			var ms = Alralin.Modules.Managers.UserDataManager.Instance.Missions;
			var list = ms.UncollectedMissions;

			// True when mission 1049 is among the uncollected missions; the linear scan returns
			// false on an empty list.
			m_needVerup1stDayPop = IsNeedVerupPopImpl(list, 1049);
		}

		private bool IsNeedVerupPopImpl(System.Collections.ObjectModel.ReadOnlyCollection<Alralin.Modules.Data.interfaces.IUserMission> list, int mid)
		{
			foreach(var im in list)
			{
				if (im.MissionId == mid) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Switches TopMode to NORMAL and stores the key that makes Start and Initialize skip every
		/// tutorial branch on later visits.
		/// </summary>
		public void CompleteTurtorial()
		{
			GameDataManager.Instance.TopMode = GameDataManager.eTopMode.NORMAL;
			PlayerPrefs.SetInt(TopMenuDefine.COMPLETE_TUTORIAL_KEY, 1);
			PlayerPrefs.Save();
		}

		public void OpenTutorialWindow()
		{
			ActisWindow window = OpenWindow("TopMenu", actisWindow);
			// When the character leaves, this window is removed and the notice chain begins.
			window.CharactorAnimationHandlerManager.ActisOutAction = (() => {
				window.DestroyThis();
				OpenNoticeWindow();
			});
		}

		private ActisWindow OpenWindow(string sequenceTableName, GameObject actisWindow)
		{
			// The sequence table is selected before the window is instantiated under the canvas
			// and initialized.
			ActisWindowSequenceManager.Instance.Initialize(sequenceTableName);
			GameObject ctrl = UnityEx.CreateAddChild(canvas, actisWindow, false);
			ActisWindow win = ctrl.GetComponent<ActisWindow>();
			win.Initialize();
			return win;
		}

		public void OpenRewardWindow()
		{
			// If the sequence has not ended, the window is only destroyed and no further step
			// runs.
			if (ActisWindowSequenceManager.Instance.IsSequenceEnd())
			{
				if (MissionManager.Instance.IsCompletedMission()) {
					// After 0.5 s this shows the mission-clear result. Its second callback swaps
					// the clear or skip window for the general tutorial panel and window, then
					// resets the mission dialog's callbacks to no-ops.
					UniRx.Observable
					.Timer(System.TimeSpan.FromSeconds(0.5))
					.Subscribe(__ => {
						TopMenuController.Instance.CheckMissionClear(
							() => {}, // ミッション報酬のダイアログを表示する
							() => {
								GameObject.FindObjectOfType<ActisWindow>().DestroyThis();
								UnityEx.CreateAddChild(canvas, tutorialUIPanel, false);
								OpenTutorialWindow();
								CommonDialogManager.Instance.DialogMission.SetAction(() => {}, () => {});
							});
					})
					.AddTo(GameObject.FindObjectOfType<ActisWindow>().gameObject);
				} else {
					UniRx.Observable
					.Timer(System.TimeSpan.FromSeconds(0.5))
					.Subscribe(__ => {
						// Does the same replacement as the mission branch, without the mission
						// dialog. Both timers are tied to the current window's GameObject, so
						// destroying that window first cancels them.
						GameObject.FindObjectOfType<ActisWindow>().DestroyThis();
						UnityEx.CreateAddChild(canvas, tutorialUIPanel, false);
						OpenTutorialWindow();
					})
					.AddTo(GameObject.FindObjectOfType<ActisWindow>().gameObject);
				}
			}
			else
			{
				GameObject.FindObjectOfType<ActisWindow>().DestroyThis();
			}
		}

		/// <summary>
		/// The mask blocks input once the notice dialog opens. Each dialog's callbacks turn it off
		/// before the next step and back on while a dialog shows.
		/// </summary>
		private void OpenNoticeWindow() {
			if (TopMenuDefine.isDailyInfoRead == false)
			{
				// isLoading stays true through the whole chain and is cleared only when the
				// mission dialog closes.
				SceneLoadManager.Instance.isLoading = true;
				var infoButton = FindObjectOfType<TopMenuInfoButton>();
				infoButton.OpenInfoWindow(() => {
					mask.blocksRaycasts = false;
					OpenFriendBonusWindow();
				});
				TopMenuDefine.isDailyInfoRead = true;
				mask.blocksRaycasts = true;
			}
			else
			{
				// The info was already shown this run, so the friend bonus and mission steps are
				// skipped as well.
				SceneLoadManager.Instance.isLoading = false;
				CurrentSceneManager.Instance.SetTrigger();
			}
		}

		private void OpenFriendBonusWindow()
		{
			// Waits 0.5 s, then asks for the friend reward; the second callback leads to the
			// mission step. The timer is tied to this component, so destroying it cancels the
			// chain.
			UniRx.Observable
				.Timer(System.TimeSpan.FromSeconds(0.5))
				.Take(1)
				.Subscribe(_ => {
					Friend.FriendRewardManager.GetFriendReward(() => {
						mask.blocksRaycasts = true;
					}, () => {
						mask.blocksRaycasts = false;
						OpenMissionWindow();
					});
				})
			.AddTo(this);
		}

		private void OpenMissionWindow()
		{
			UniRx.Observable
				.Timer(System.TimeSpan.FromSeconds(0.1f))
				.Take(1)
				.Subscribe(_ => {
					var dialog = CommonDialogManager.Instance.DialogMission;
					// Opens on the daily tab. Closing the dialog ends loading, fires the scene
					// trigger and starts the one-off popup check.
					dialog.SetTabActivation(eMissionType.Daily);
					dialog.SetAction(() => {
						mask.blocksRaycasts = true;
					}, () => {
						mask.blocksRaycasts = false;
						SceneLoadManager.Instance.isLoading = false;
						CurrentSceneManager.Instance.SetTrigger();
						StartCoroutine(this.CoVerupPopup());
					});
					dialog.OpenMissionWindow();
					TopMenuDefine.isDailyMissionRead = true;
				})
			.AddTo(this);
		}

		private IEnumerator CoVerupPopup() {
			// Runs at most once per run, because the read flag is set whether or not the popup
			// showed, so a later pass exits here.
			if (TopMenuDefine.isVerupPopRead) {
				yield break;
			}
			if (m_needVerup1stDayPop) {
				yield return StartCoroutine(CoVerupPopup1stDay());
			}
			TopMenuDefine.isVerupPopRead = true;
		}

		private IEnumerator CoVerupPopup1stDay()
		{
			bool bDone = false;

			GameObject goDialog = UnityEx.CreateAddChild(canvas, dialogPresentInfo, true);
			DialogPresentInfo dialog = goDialog.GetComponent<DialogPresentInfo>();
			// The second callback sets bDone, and the loop below polls once per frame until then.
			// The dialog object is destroyed afterwards.
			dialog.Initialize(null, () => {
				bDone = true;
			}, null, true);
			dialog.Open();

			while (bDone == false) {
				yield return null;
			}

			GameObject.Destroy(goDialog);
		}
	}
}
