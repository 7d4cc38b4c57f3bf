/*
 * Lets the player set three permissions (friend battles, watching, chat) with switches, and
 * applies them only when the close button is pressed. Start seeds each switch from
 * EnviromentManager and gives it a callback that writes to a local copy. The close handler copies
 * the three locals back and destroys the panel.
 */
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
			// The lambda captures the local, so toggling changes only this copy; if the object is
			// destroyed other than through the close button, the edits are discarded.
			this.permitFriendSwitch.Initialize(EnviromentManager.Instance.PermissionFriendBattle, isOn => tempPermissionFriendBattle = isOn);
			bool tempPermissionWatching = EnviromentManager.Instance.PermissionWatching;
			this.permitWachingSwitch.Initialize(EnviromentManager.Instance.PermissionWatching, isOn => tempPermissionWatching = isOn);
			bool tempPermissionChat = EnviromentManager.Instance.PermissionChat;
			this.permitChatSwitch.Initialize(EnviromentManager.Instance.PermissionChat, isOn => tempPermissionChat = isOn);
			this.closeButton.OnClickAsObservable().Subscribe(_ => {
				// The values are written back only to memory. Nothing here saves them to disk.
				EnviromentManager.Instance.PermissionFriendBattle = tempPermissionFriendBattle;
				EnviromentManager.Instance.PermissionWatching = tempPermissionWatching;
				EnviromentManager.Instance.PermissionChat = tempPermissionChat;
				Destroy(base.gameObject);
			}).AddTo(this);
		}
	}
}
