/*
 * Shows and hides a loading overlay with a spinning icon and a fade-in. Open and Close only record
 * a request, which the next Update applies through ProcOpen or ProcClose, so of several calls in
 * one frame only the last takes effect. Opening puts the root canvas in screen-space camera mode,
 * using the friend camera if one exists and the main camera otherwise. It then fades every child
 * Image except those named "Filter" to full alpha. Hide and Show store the open state and restore
 * it around a temporary close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;

namespace General
{
		public class LoadingWindowManager : SingletonMonoBehaviour<LoadingWindowManager>
		{
				[Tooltip ("ルートキャンバス")]
				[SerializeField]
				Canvas rootCanvas;

				[SerializeField, Tooltip ("ロードウィンドウ")]
				GameObject loadingWindow;

				[Tooltip ("ロードアイコン")]
				[SerializeField] GameObject loadIcon;

				[Tooltip ("ロードテキスト")]
				[SerializeField] GameObject loadText;

				[Tooltip ("コネクトテキスト")]
				[SerializeField] GameObject connectText;

				[Tooltip ("ロードアイコンが１回転する時間(秒)")]
				[SerializeField] float loadIconRotateTime = 4f;

				[SerializeField, Tooltip ("マスク")]
				Image m_bgMask;
				/// <summary>
				/// Copy of the mask color taken in Start. Opening restores it when the fade manager
				/// reports clear.
				/// </summary>
				Color m_originalColor;

				List<Image> m_Images = new List<Image> ();

				readonly float FADE_TIME = 0.2f;
				/// <summary>
				/// The negative start keeps alpha clamped at 0 for 0.5 s. The fade therefore
				/// completes 0.7 s after opening, as the timer runs from -0.5 to 0.2.
				/// </summary>
				readonly float FADE_START_TIME = -0.5f;

				public enum OpenType
				{
						LOADING,
						CONNECTING,
				}

				OpenType openType;
				bool m_Open;

				bool m_saveOpen;

				bool m_InFade;
				float m_FadeTimer;

				enum State
				{
						STAY,				// デフォルト

						REQUIRE_OPEN,
						REQUIRE_CLOSE,
				}

				State m_State = State.STAY;

				void Start ()
				{
						rootCanvas.sortingOrder = GameDataManager.CANVAS_SORTING_ORDER_LOADING;
						Color orgColor = m_bgMask.color;
						m_originalColor = new Color (orgColor.r, orgColor.g, orgColor.b, orgColor.a);
						// Images named "Filter" are left out of the list, so the fade never
						// changes their alpha.
						m_Images = this.gameObject.GetComponentsInChildren<Image> (true).Where (x => x.gameObject.name != "Filter").ToList ();
				}

				void Update ()
				{
						// Each pending request is processed once and then reset to STAY.
						switch (m_State) {
						case State.REQUIRE_OPEN:
								ProcOpen ();
								m_State = State.STAY;
								break;
						case State.REQUIRE_CLOSE:
								ProcClose ();
								m_State = State.STAY;
								break;
						}

						if (m_InFade) {
								m_FadeTimer += Time.deltaTime;
								// Example: timer -0.5 gives -2.5, clamped to 0; timer 0.1 gives
								// 0.5; timer 0.2 or more gives 1 and ends the fade. Only alpha
								// changes, and RGB is kept.
								var alpha = m_FadeTimer / FADE_TIME;

								if (alpha >= 1.0f) {
										alpha = 1.0f;
										m_InFade = false;
								} else if (alpha < 0.0f) {
										alpha = 0.0f;
								}

								foreach (var image in m_Images) {

										var imageColor = image.color;
										var fadeColor = new Color (imageColor.r, imageColor.g, imageColor.b, alpha);
										image.color = fadeColor;

								}


						}

				}

				/// <summary>
				/// 開く
				/// </summary>
				public void Open (OpenType i_type)
				{
						openType = i_type;
						m_State = State.REQUIRE_OPEN;
				}

				void ProcOpen ()
				{
						// If the window is already active, a repeated open returns here. The fade
						// is not restarted and the load/connect texts are not switched to the new
						// openType.
						if (loadingWindow.activeSelf) {
								return;
						}

						m_InFade = true;
						m_FadeTimer = FADE_START_TIME;
						loadingWindow.SetActive (true);
						m_Open = true;

						SingletonMonoBehaviour<FadeManager>.Instance.SetCamea ();
						Camera camera = Camera.main;
						var friend = GameObject.FindObjectOfType<Friend.FriendController> ();
						if (friend != null) {
								camera = friend.FriendCamera;
						}

						rootCanvas.renderMode = RenderMode.ScreenSpaceCamera;
						rootCanvas.worldCamera = camera;

						// The mask is transparent while the fade manager is not clear, and
						// otherwise takes its original color.
						m_bgMask.color = !SingletonMonoBehaviour<FadeManager>.Instance.IsFadeClear () ? Color.clear : m_originalColor;

						connectText.SetActive (openType == OpenType.CONNECTING);
						loadText.SetActive (openType != OpenType.CONNECTING);

						// Activateを待たないと機能しない
						loadIcon.gameObject.transform.localRotation = Quaternion.identity;

						// Turns once every loadIconRotateTime seconds at linear speed and loops
						// indefinitely until ProcClose kills the tween.
						loadIcon.GetComponent<RectTransform> ().DORotate (new Vector3 (0, 0, 360), loadIconRotateTime, RotateMode.FastBeyond360)
								.SetEase (Ease.Linear)
								.SetLoops (-1, LoopType.Incremental);
				}

				/// <summary>
				/// 閉じる
				/// </summary>
				public void Close ()
				{
						m_State = State.REQUIRE_CLOSE;
				}

				void ProcClose ()
				{
						// Stopping the fade leaves images at whatever alpha they reached. The next
						// open restarts from FADE_START_TIME.
						m_InFade = false;

						m_Open = false;
						loadIcon.transform.DOKill (false);
						loadingWindow.SetActive (false);
				}

				public void Hide ()
				{
						// m_Open changes only inside Update. A Hide called in the same frame as
						// Open, before Update, therefore records the window as closed.
						m_saveOpen = m_Open;

						if (m_saveOpen == true) {
								Close ();
						}
				}

				public void Show ()
				{
						if (m_saveOpen == true) {
								Open (openType);
								// Cleared so that a second Show does nothing until Hide stores an
								// open state again.
								m_saveOpen = false;
						}
				}
		}
}
