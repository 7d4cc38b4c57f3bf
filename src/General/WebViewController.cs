/*
 * Hosts a single in-game web view and turns messages sent from its pages into scene changes.
 * Initialize creates the view from the prefab once and keeps it in m_WebViewObject, and the other
 * view methods do nothing while that field is null. OpenWebViewDialog is the usual entry point: it
 * checks connectivity, then creates, loads and sizes the view and shows the header, in that order.
 * Navigation messages close open dialogs and destroy the view through CloseCommonDialog before
 * fading out, so the next Initialize builds a fresh instance. Margins are authored against a
 * 1920x1080 layout and rescaled to the real screen.
 */
using UnityEngine;
using UniRx;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using Alralin.Modules.Managers;
using Dortario.Utils.Logger;

namespace General
{
	public class WebViewController : SingletonMonoBehaviour<WebViewController>
	{
		[SerializeField, Tooltip("ウェブビューオブジェクトプレハブ")]
		private GameObject m_Prefab;

		/// <summary>
		/// Null until Initialize succeeds, and null again after Close destroys the instance; the
		/// null checks below rely on this.
		/// </summary>
		private WebViewObject m_WebViewObject = null;

		private static readonly float BASE_WIDTH = 1920.0f;
		private static readonly float BASE_HEIGHT = 1080.0f;

		public void Initialize()
		{
			// Repeated calls keep the existing view, so OpenWebViewDialog can call this every time
			// without stacking instances.
			if (m_WebViewObject != null)
			{
				return;
			}

			var webview = UnityEx.CreateAddChild(null, m_Prefab);
			// If creating the instance yields null, the field stays null and the controller stays
			// inert.
			if (webview == null)
			{
				return;
			}

			m_WebViewObject = webview.GetComponent<WebViewObject>();

			m_WebViewObject.Init(
				(msg) =>
				{
					if(msg == "GoTitle")
					{
						StartCoroutine(GoTitle());
					}
					else if(msg == "GoTop")
					{
						StartCoroutine(GoScene("TopMenu"));
					}
					else if(msg == "GoRankBattle")
					{
						// The battle mode is stored before DeckSelect loads, so that scene starts
						// in ranked mode.
						GameDataManager.Instance.BattleMode = GameDataManager.eBattleMode.RANK;

						StartCoroutine(GoScene("DeckSelect"));
					}
					else if(msg == "GoDeckEdit")
					{
						StartCoroutine(GoScene("DeckList"));
					}
					else if(msg == "GoShop")
					{
						StartCoroutine(GoScene("Shop"));
					}
					else if(msg == "GoPackOpen")
					{
						StartCoroutine(GoScene("PackOpen"));
					}
					else if(msg == "GoTerminal")
					{
						GameDataManager.Instance.IsRankingResultMode = false;
						GameDataManager.Instance.SelectReplay = null;
						GameDataManager.Instance.TerminalMode = GameDataManager.eTerminalMode.TOP_MAIN;

						StartCoroutine(GoScene("Terminal"));
					}
					else if(msg.StartsWith("GoWeb?"))
					{
						// Everything after the prefix is the target. For example, "GoWeb?abc"
						// opens "abc" outside the app, while a bare "GoWeb?" yields an empty
						// string and is skipped.
						string url = msg.Substring("GoWeb?".Length);
						if(url != null && url != string.Empty)
						{
							StartCoroutine(GoWeb(url));
						}
					}
				},
				true,
				"Mozilla/5.0 (iPhone; CPU iPhone OS 7_1_2 like Mac OS X) AppleWebKit/537.51.2 (KHTML, like Gecko) Version/7.0 Mobile/11D257 Safari/9537.53",
				(msg) =>
				{
					Debug.LogError(string.Format("CallOnError[{0}]", msg));
				},
				(msg) =>
				{
					// The view is shown only when this callback fires, so a page stays hidden (see
					// SetVisibility(false) below) until it reports in. The null check covers a
					// view already destroyed by Close.
					if (m_WebViewObject != null)
					{
						m_WebViewObject.SetVisibility(true);
					}
				},
				false
			);

			m_WebViewObject.SetMargins(0, 0, 0, 0);
			m_WebViewObject.SetVisibility(false);
		}

		public void SetLoadURL(string i_Url)
		{
			if (m_WebViewObject != null)
			{
				m_WebViewObject.LoadURL(UnityEx.AddTimeStamp(i_Url));
			}
		}

		public void SetMargins(int i_Left, int i_Top, int i_Right, int i_Bottom)
		{
			if (m_WebViewObject != null)
			{
				// Worked case for a 2436x1125 screen: deviceRatio 0.4618 is below baseRatio
				// 0.5625, so horizontalRatio = 0.821. An i_Left of 100 then becomes 100 * 1.26875
				// / 0.821 ≈ 154 pixels, while vertical margins scale by height alone.
				float baseRatio = BASE_HEIGHT / BASE_WIDTH;
				float deviceRatio = (float)Screen.height / (float)Screen.width;
				float horizontalRatio = 1.0f;
				float verticalRatio = 1.0f;
				if (baseRatio > deviceRatio)
				{
					horizontalRatio = deviceRatio / baseRatio;
				}
				else {
					verticalRatio = baseRatio / deviceRatio;
				}
				int left = (int)(i_Left * (Screen.width / BASE_WIDTH) / horizontalRatio);
				int right = (int)(i_Right * (Screen.width / BASE_WIDTH) / horizontalRatio);
				int top = (int)(i_Top * (Screen.height / BASE_HEIGHT) / verticalRatio);
				int bottom = (int)(i_Bottom * (Screen.height / BASE_HEIGHT) / verticalRatio);
				m_WebViewObject.SetMargins(left, top, right, bottom);
			}
		}

		public void SetFullScreen()
		{
			if (m_WebViewObject != null)
			{
				// Letterboxes to the 16:9 base. The axis with spare room gets an offset of half
				// the unused length on both sides, and a 106-unit band at the top of the base
				// layout is kept clear. For 1024x768, verticalRatio is 0.75 and the offset 96, so
				// top = 56 + 96 = 152 and bottom = 96. For 2436x1125, left and right are 218 and
				// top is 110.
				float baseRatio = BASE_HEIGHT / BASE_WIDTH;
				float deviceRatio = (float)Screen.height / (float)Screen.width;
				float horizontalRatio = 1.0f;
				float verticalRatio = 1.0f;
				float horizontalOffset = 0.0f;
				float verticalOffset = 0.0f;
				if (baseRatio > deviceRatio)
				{
					horizontalRatio = deviceRatio / baseRatio;
					horizontalOffset = (float)Screen.width * ((1.0f - horizontalRatio) * 0.5f);
				}
				else {
					verticalRatio = baseRatio / deviceRatio;
					verticalOffset = (float)Screen.height * ((1.0f - verticalRatio) * 0.5f);
				}
				int left = (int)((  0.0f * (Screen.width / BASE_WIDTH)) * horizontalRatio) + (int)horizontalOffset;
				int right = (int)((  0.0f * (Screen.width / BASE_WIDTH)) * horizontalRatio) + (int)horizontalOffset;
				int top = (int)(106.0f * (Screen.height / BASE_HEIGHT) * verticalRatio) + (int)verticalOffset;
				int bottom = (int)((  0.0f * (Screen.height / BASE_HEIGHT)) * verticalRatio) + (int)verticalOffset;
				m_WebViewObject.SetMargins(left, top, right, bottom);
			}
		}

		public void SetVisibility(bool i_Visiblility)
		{
			var header = CommonDialogManager.Instance.WebViewHeader;
			header.SetActive(i_Visiblility);

			if (m_WebViewObject != null)
			{
				m_WebViewObject.SetVisibility(i_Visiblility);
			}
		}

		/// <summary>
		/// Only activates the header; the view itself becomes visible from the load callback set in
		/// Initialize.
		/// </summary>
		public void Open()
		{
			var header = CommonDialogManager.Instance.WebViewHeader;
			header.SetActive(true);
		}

		public void Close()
		{
			var header = CommonDialogManager.Instance.WebViewHeader;
			header.SetActive(false);

			// Destroying rather than hiding means the next Initialize creates a new view.
			if (m_WebViewObject != null)
			{
				GameObject.Destroy(m_WebViewObject.gameObject);
				m_WebViewObject = null;
			}
		}

		private IEnumerator GoTitle()
		{
			CloseCommonDialog();

			var fadeManager = FadeManager.Instance;

			fadeManager.SetColor(UnityEx.CreateColor(0, 0, 0, 0));
			fadeManager.FadeOut(0.2f);

			// Polls once per frame until the fade reports finished, then loads Title directly
			// through SceneManager rather than AssetLoader.
			while (!fadeManager.IsFadeEnd())
			{
				yield return null;
			}

			SceneManager.LoadSceneAsync("Title");
		}

		private IEnumerator GoScene(string i_Scene)
		{
			CloseCommonDialog();

			var fadeManager = FadeManager.Instance;

			// Same sequence as GoTitle, but it fades toward white and loads through AssetLoader,
			// with the subscription tied to this component's lifetime.
			fadeManager.SetColor(UnityEx.CreateColor(255, 255, 255, 0));
			fadeManager.FadeOut(0.2f);

			while (!fadeManager.IsFadeEnd())
			{
				yield return null;
			}

			AssetLoader.Instance.LoadScene(i_Scene).Subscribe().AddTo(this);
		}

		private IEnumerator GoWeb(string url)
		{
			// Opens the URL outside the app and leaves the web view as it is.
			Application.OpenURL(url);
			yield return null;
		}

		private void CloseCommonDialog()
		{
			var dialog = GameObject.FindObjectsOfType<CommonDialogBase>();
			if (dialog != null && dialog.Length > 0)
			{
				// Each open dialog in the scene gets SetAction() and is closed before the scene
				// changes.
				dialog.ForEach(d => {
					if(d.IsOpen())
					{
						d.SetAction();
						d.Close();
					}
				});
			}

			var missionDialog = CommonDialogManager.Instance.DialogMission;
			if(missionDialog.IsOpenWindow())
			{
				missionDialog.SetAction();
				missionDialog.CloseMissionWindow();
			}

			// Clearing the header's close action means a later press of its close button runs
			// nothing left over from the page that was open.
			CommonDialogManager.Instance.WebViewHeader.SetCloseAction(null);

			Close();
		}

		public void OpenWebViewDialog
		(
			string url
		)
		{
			// When offline, an OK dialog with the network error texts is shown (if the dialog
			// manager exists) and no view is created.
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				if (CommonDialogManager.Instance != null)
				{
					var dialog = CommonDialogManager.Instance.DialogOK;
					dialog.SetInfo(ErrorLoggingDefine.networkErrorTitle, ErrorLoggingDefine.networkErrorMessage);
					dialog.Open(CommonDialogOK.ButtonType.CLOSE);
				}
				return;
			}

			Initialize();
			SetLoadURL(url);
			SetFullScreen();
			Open();
		}
	}
}
