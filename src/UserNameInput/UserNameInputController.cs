/*
 * Runs the first-launch name entry. It picks the top-menu mode from tutorial progress, opens the
 * name dialog with an empty name and fades in from black. When the dialog reports that it has
 * closed, it fades out and loads the TopMenu scene through AssetLoader.
 */
using System.Collections;
using Alralin.Modules.Managers;
using General;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using Random = UnityEngine.Random;

namespace UserNameInput
{
	// ゲーム開始時の最初にやる名前入力。
	public class UserNameInputController : MonoBehaviour
	{
		[TooltipAttribute("名前入力ダイアログコントローラ")]
		[SerializeField]
		private UserNameEditFirstController m_userNameController = null;

		void Start()
		{
			StartCoroutine(UserNameInput());
		}

		IEnumerator UserNameInput()
		{
			var tutorial = Alralin.Modules.Managers.UserDataManager.Instance.Tutorial;
			// Only a last completed step of exactly 5 selects Live2d; any other value, higher ones
			// included, selects Story.
			var clear = tutorial.LastCompletedStep == 5;


			GameDataManager.Instance.TopMode = clear ? GameDataManager.eTopMode.Live2d : GameDataManager.eTopMode.Story;

			m_userNameController.Initialize();
			// The close callback is registered before the dialog opens, so the close is caught
			// even if it comes at once.
			m_userNameController.SetActionFinishedClose(OnFinishedClose);
			m_userNameController.OpenDialog(string.Empty);

			// フェードイン.
			FadeManager.Instance.FadeReset(true);
			FadeManager.Instance.SetColor(Color.black);
			FadeManager.Instance.FadeIn(0.2f);
			// This only waits until the fade ends, checking once per frame; nothing follows it.
			while (!FadeManager.Instance.IsFadeEnd())
			{
				yield return null;
			}
		}

		private void OnFinishedClose()
		{
			StartCoroutine(GotoTopMenu());
		}

		IEnumerator GotoTopMenu()
		{
			// フェードアウト
			FadeManager.Instance.SetColor(UnityEx.CreateColor(0, 0, 0, 0));
			FadeManager.Instance.FadeOut(0.2f);
			// The scene load starts only after the fade-out has ended, so the new scene isn't
			// shown mid-fade.
			while (!FadeManager.Instance.IsFadeEnd())
			{
				yield return null;
			}

			// 遷移
			SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("TopMenu").Subscribe().AddTo(this);
		}
	}
}
