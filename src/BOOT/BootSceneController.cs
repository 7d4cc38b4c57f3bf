/*
 * Waits until the splash screen has finished, then turns off multi-touch, disables logging in
 * non-debug builds, selects the production server environment and loads the Title scene.
 */
using System.Collections;
using General;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BOOT
{
	public class BootSceneController : MonoBehaviour
	{

		private IEnumerator Start()
		{
			// ローディング中
			Debug.Log("SplashScreen");
			yield return new WaitWhile(() => Application.isShowingSplashScreen == true);

			// アプリケーション起動開始
			Debug.Log("AppStart");

			Input.multiTouchEnabled = false;
			if (!Debug.isDebugBuild)
			{
				Debug.logger.logEnabled = false;
			}
            GameDataManager.UseServer = GameDataManager.eServerEnvironmentType.PRODUCTION;

			LoadScene("Title");
		}

		public void LoadScene(string nextSceneName)
		{
			SceneManager.LoadScene(nextSceneName);
		}

	}

}
