using UnityEngine;
using UnityEngine.UI;
using UniRx;
using DG.Tweening;
using System;


namespace Option
{

	public class FriendSettingController : MonoBehaviour
	{
		[SerializeField]
		private SwitchButtonManager permitFriendSwitch;
		[SerializeField]
		private SwitchButtonManager permitWachingSwitch;
		[SerializeField]
		private SwitchButtonManager permitChatSwitch;
		[SerializeField]
		private Button closeButton;

		// Use this for initialization
		void Start()
		{
			// スイッチ初期化
			bool tempPermissionFriendBattle = EnviromentManager.Instance.PermissionFriendBattle;
			this.permitFriendSwitch.Initialize(EnviromentManager.Instance.PermissionFriendBattle, isOn => tempPermissionFriendBattle = isOn);
			this.closeButton.OnClickAsObservable().Subscribe(_ => {
				// Only the friend-battle value is written back, and only to memory. Nothing here
				// saves it to disk.
				EnviromentManager.Instance.PermissionFriendBattle = tempPermissionFriendBattle;
				Destroy(base.gameObject);
			}).AddTo(this);
		}
	}
}
