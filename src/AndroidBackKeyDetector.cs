/*
 * Turns the device back key (Escape) into a click on the serialized button on Android or the
 * Windows editor. Start subscribes a per-frame stream that fires only when the button is usable,
 * active and topmost at its own screen point. It then invokes onClick, the optional OnClicked
 * callback and a cancel sound. AddTo ends the subscription with this component.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using UnityEngine.EventSystems;
using System.Collections.Generic;

/// <summary>
/// 端末の戻るキー検知スクリプト.
/// </summary>
public class AndroidBackKeyDetector : MonoBehaviour
{
	[SerializeField] Button button;

	public System.Action OnClicked
	{
		get;
		set;
	}

	void Start() 
	{
		//Androidとエディタ以外では処理しない
		if (Application.platform != RuntimePlatform.Android
		    && Application.platform != RuntimePlatform.WindowsEditor)
		{
			// Returning here means no stream is ever subscribed, so OnClicked never fires on other
			// platforms.
			return;
		}

		this.UpdateAsObservable()
		.Where(_ => Input.GetKeyDown(KeyCode.Escape))
			.Where(_ => button != null && button.interactable && button.enabled //ボタンのinteractableとenableがTrue
				&& IsEnableRaycast(button)												//Raycastが通ってる
				&& button.gameObject.activeInHierarchy									//ボタンがActiveである
				)
				.Subscribe(_ => {
					button.onClick.Invoke();

					// OnClicked runs after the button's own onClick listeners.
					if(OnClicked != null)
					{
						OnClicked();
					}

					//キャンセル音
					SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play(General.CommonSEManager.CueId.kCancele, null);

				}).AddTo(this);
	}

	/// <summary>
	/// オブジェクトがRaycastを通るか.
	/// </summary>
	public bool IsEnableRaycast(UIBehaviour uiObj)
	{
		// The button's pivot position is projected through the main camera to get the point that
		// is tested.
		Vector3 screenPoint = Camera.main.WorldToScreenPoint (uiObj.transform.position);
		PointerEventData eventData = new PointerEventData(EventSystem.current);
		eventData.position = screenPoint;
		List<RaycastResult> results = new List<RaycastResult>();
		EventSystem.current.RaycastAll(eventData, results);
		// EventSystem.RaycastAll sorts its hits, so a panel covering that point comes first and
		// the result is false.
		return (results.Count >= 1 && results[0].gameObject == button.gameObject);
	}
}
