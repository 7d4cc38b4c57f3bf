/*
 * Starts the top menu. Start plays the BGM and runs Initialize, after a 0.2 s fade-in when the
 * tutorial-complete key isn't saved yet, or at once when it is. Initialize sets up the friend
 * battle receiver, the footer and the tutorial. It then starts the banners without waiting for
 * them and runs the main buttons, sub buttons, header and agent in that order, each finishing
 * before the next. The scene-start sound plays last. CheckMissionClear opens the mission dialog
 * only when a mission is complete.
 */
using System.Collections;
using Alralin.Modules.Managers;
using Mission;
using General;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Events;

namespace TopMenu
{
	public class TopMenuController : SingletonMonoBehaviour<TopMenuController>
	{
		[SerializeField]
		private TopMenuEventBunnerController eventBunnerController;
		[SerializeField]
		private TopMenuMainButtonManager mainButtonManager;
		[SerializeField]
		private TopMenuSubButtonController subButtonController;
		[SerializeField]
		private TopMenuHeaderController headerController;
		[SerializeField]
		private TopMenuAgentController agentContorller;

		private void Start()
		{
			//BGM再生
			SoundObjectManager.Instance.PlayBGM("bgm_001", true);
			// Without the saved key the fade is reset with true and Initialize waits for the
			// fade-in callback; with the key it is reset with false and Initialize starts at once.
			if (!PlayerPrefs.HasKey(TopMenuDefine.COMPLETE_TUTORIAL_KEY))
			{
				FadeManager.Instance.FadeReset(true);
				FadeManager.Instance.FadeIn(0.2f, () => StartCoroutine(Initialize()));
			}
			else
			{
				FadeManager.Instance.FadeReset(false);
				StartCoroutine(Initialize());
			}
			this.OnDestroyAsObservable().Subscribe(_ =>
			{
				StopCoroutine(Initialize());
			}).AddTo(this);
		}

		private IEnumerator Initialize()
		{
			// 招待通知は Home 以外でも受け付けるように、常にレシーバーを起動しておく
			SingletonMonoBehaviour<Friend.FriendBattleRequestReceiver>.Instance.Setup();

			SingletonMonoBehaviour<FooterController>.Instance.Initialize(true);

			SingletonMonoBehaviour<TopMenuTutorialManager>.Instance.Initialize();
			// The banner setup is not awaited, so it runs alongside the later steps and may finish
			// after the start sound.
			StartCoroutine(eventBunnerController.Initialize());
			yield return StartCoroutine(mainButtonManager.Initialize());
			yield return StartCoroutine(subButtonController.Initialize());
			yield return StartCoroutine(headerController.Initialize());
			yield return StartCoroutine(agentContorller.Initialize());

			SingletonMonoBehaviour<SEManager<TopMenuSEManager.CueId>>.Instance.Play(TopMenuSEManager.CueId.kSceneStart);
		}

		public void CheckMissionClear(UnityAction onOpen, UnityAction onClose)
		{
			// When no mission is complete, neither callback is registered or called.
			var isClear = SingletonMonoBehaviour<MissionManager>.Instance.IsCompletedMission();

			if (isClear == true)
			{
				SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogMission.SetAction(onOpen, onClose);
				SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogMission.OpenMissionWindow();
			}
		}
	}
}
