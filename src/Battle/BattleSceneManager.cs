/*
 * Handles leaving the battle scene. When a level loads it saves the common dialog canvas's plane
 * distance and sets the dialog and fade canvases to fixed distances; LoadScene restores the saved
 * dialog distance, clears atlases, sets battle player mode, forces a garbage collection, closes
 * the loading window and then loads the target in one of three ways chosen by its name. Final
 * destroys the BattleResources object fetched in Init.
 */
using UnityEngine;
using General;
using UniRx;

namespace Battle
{
	/// <summary>
	/// バトルシーンのマネージャークラス.
	/// シーン遷移に関する処理を行います.
	/// </summary>
	public class BattleSceneManager : SingletonMonoBehaviour<BattleSceneManager>
	{
		// バトルエントリーシーンでのみ使用
		private static readonly float CommonDialogAdjust = 10.0f;
		private static readonly float FadeAdjust = 9.0f;
		private float m_CommonDialogPosZ = 0;

		/// <summary>
		/// Set on the first LoadScene call and never cleared in this class, so later calls return
		/// at once.
		/// </summary>
		private bool m_IsLoadScene = false;

		/// <summary>
		/// シーン開始前に必要なリソース群.
		/// </summary>
		private GameObject m_resources;

		protected override void Init()
		{
			m_resources = BattleObjects.Get(EObject.BattleResources);
		}

		private void OnLevelWasLoaded()
		{
			m_CommonDialogPosZ = SingletonMonoBehaviour<CommonDialogManager>.Instance.GetComponent<Canvas>().planeDistance;
			SingletonMonoBehaviour<CommonDialogManager>.Instance.GetComponent<Canvas>().planeDistance = CommonDialogAdjust;
			SingletonMonoBehaviour<FadeManager>.Instance.GetComponent<Canvas>().planeDistance = FadeAdjust;
		}

		/// <summary>
		/// シーン遷移. LoadLevelで明示的です.
		/// 指定したシーンの読み込みが完了したら、Start→FadeInを呼び出し、
		/// シーン切り替えの演出を実行します.
		/// </summary>
		/// <param name="sceneName">読み込むシーン名.</param>
		public void LoadScene(string sceneName)
		{
			if (m_IsLoadScene)
			{
				return;
			}

			m_IsLoadScene = true;
			TextureAtlasManager.Instance.ClearAll();

			// Writes back the distance saved in OnLevelWasLoaded; if that has not run,
			// m_CommonDialogPosZ is still 0 and 0 is written.
			CommmonDialogSettings();
			SingletonMonoBehaviour<GameDataManager>.Instance.BattleData.BattlePlayerMode = General.BattleData.eBattlePlayerMode.BATTLE;
			System.GC.Collect();

			//ローディングウィンドウを閉じます
			SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();

			if (sceneName == "BattleDebugRoot" || sceneName == "DebugRoot")
			{
				SingletonMonoBehaviour<BGMController>.Instance.Stop();
				SingletonMonoBehaviour<FadeManager>.Instance.FadeIn(0.2f, null);
				UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
			}
			else if (sceneName == "Title")
			{
				var dialogs = GameObject.FindObjectsOfType<CommonDialogBase>();
				if (dialogs != null && dialogs.Length > 0)
				{
					dialogs.ForEach(d =>
					{
						if (d.IsOpen())
						{
							d.SetAction(null, null);
							d.Close();
						}
					});
				}
				// Title fades out with zero duration and loads asynchronously, while the debug
				// scenes above fade in over 0.2 seconds and load synchronously.
				SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0, null);
				UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(sceneName);
			}
			else
			{
				//読み込みリクエスト
				SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene(sceneName, false)
					.Subscribe()
					.AddTo(this);
			}
		}

		private void CommmonDialogSettings()
		{
			SingletonMonoBehaviour<CommonDialogManager>.Instance.GetComponent<Canvas>().planeDistance = m_CommonDialogPosZ;
		}

		protected override void Final()
		{
			if (m_resources != null)
			{
				//シーンリソースプレハブを破棄
				GameObject.Destroy(m_resources);
			}
		}
	}

}
