/*
 * Shows a push-notification switch bound directly to EnviromentManager.Instance.Push, so each
 * toggle takes effect at once, and a close button that destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using DG.Tweening;

namespace Option
{
	public class NotificationController : MonoBehaviour
	{
		[SerializeField]
		private SwitchButtonManager pushSwitch;

		[SerializeField]
		private Button closeButton;

		void Start()
		{
			this.pushSwitch.Initialize(EnviromentManager.Instance.Push, isEnabled => Option.EnviromentManager.Instance.Push = isEnabled);

			//Close
			this.closeButton.OnClickAsObservable().Subscribe(_ => 
				{
					Destroy(this.gameObject);
				}).AddTo(this);
		}
	}
}
