/*
 * Shows one battle log entry: its date in local time, sprites for the battle type and the result,
 * and the opponent's name. Both sprites load asynchronously and are assigned when the load
 * finishes. For human opponents the detail button opens a profile window. The window type depends
 * on which friend list holds the opponent id. If no list holds it, the profile is fetched by id
 * and an error dialog is shown on failure.
 */
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using DeckEdit;
using General;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Terminal
{
	public class BattleLogItem : MonoBehaviour
	{
		[SerializeField]
		[Tooltip("対戦方式")]
		private Image m_Type;

		[SerializeField]
		[Tooltip("日付")]
		private Text m_Date;

		[SerializeField]
		[Tooltip("対戦者名")]
		private Text m_OpponentName;

		[SerializeField]
		[Tooltip("結果")]
		private Image m_Result;

		[Tooltip("詳細ボタン")]
		[SerializeField]
		private Button m_DetailButton;

		private void Start()
		{
		}

		public void SetParam(IBattleLog i_Log)
		{
			this.m_Date.text = string.Format(TerminalDefine.BATTLE_LOG_DATE_FORMAT, i_Log.Date.ToLocalTime());
			int typeIndex = (int)i_Log.Type;
			// A type value at or past the end of the sprite-name array falls back to the first
			// entry. For example, with three names, type 5 uses index 0.
			if (typeIndex >= TerminalDefine.SPRITE_NAME_BATTLE_LOG_TITLE.Length)
			{
				typeIndex = 0;
			}
			// The sprite is set in the callback, so m_Type keeps its previous sprite until the
			// load completes.
			DeckEditHelper.LoadSpriteAsObservable(TerminalDefine.TEXTURE_PATH_PLAYER_FILE, TerminalDefine.SPRITE_NAME_BATTLE_LOG_TITLE[typeIndex]).StartAsCoroutine(delegate(Sprite sprite)
			{
				this.m_Type.sprite = sprite;
			});
			int resultIndex = (int)i_Log.Result;
			// Uses the same fallback as the type index: a result value outside the name array uses
			// the first sprite.
			if (resultIndex >= TerminalDefine.SPRITE_NAME_BATTLE_LOG_RESULT.Length)
			{
				resultIndex = 0;
			}
			DeckEditHelper.LoadSpriteAsObservable(TerminalDefine.TEXTURE_PATH_PLAYER_FILE, TerminalDefine.SPRITE_NAME_BATTLE_LOG_RESULT[resultIndex]).StartAsCoroutine(delegate(Sprite sprite)
			{
				this.m_Result.sprite = sprite;
			});
			// CPU opponents get the CPU name format and no detail button, since there is no player
			// profile to open.
			if (i_Log.IsCpu)
			{
				this.m_OpponentName.text = string.Format(TerminalDefine.BATTLE_LOG_CPUNAME_FORMAT, i_Log.OpponentName);
				this.m_DetailButton.gameObject.SetActive(false);
			}
			else
			{
				this.m_DetailButton.gameObject.SetActive(true);
				this.m_OpponentName.text = string.Format(TerminalDefine.BATTLE_LOG_USERNAME_FORMAT, i_Log.OpponentName);
				// AddTo ties the subscription to this component's lifetime, so it is disposed of
				// when the GameObject is destroyed.
				this.m_DetailButton.OnClickAsObservable().Subscribe(delegate(Unit _)
				{
					string opponentId = i_Log.OpponentId;
					Debug.Log("OpponentId : " + opponentId);
					Debug.Log("OpponentName : " + i_Log.OpponentName);
					// The lists are checked in a fixed order: friends, then invitations, then
					// requests. The first list that contains the id decides the window type:
					// NORMAL, PENDING or WITHDRAW.
					if (FriendManager.Instance.Friends.FirstOrDefault((IFriend user) => user.UserId == opponentId) != null)
					{
						SingletonMonoBehaviour<TerminalController>.Instance.PlayerFileController.OpenFriendDetail(FriendManager.Instance.Friends.First((IFriend user) => user.UserId == opponentId), Friend.FriendDetailWindowType.NORMAL);
					}
					else if (FriendManager.Instance.Invitations.FirstOrDefault((IFriend user) => user.UserId == opponentId) != null)
					{
						SingletonMonoBehaviour<TerminalController>.Instance.PlayerFileController.OpenFriendDetail(FriendManager.Instance.Invitations.First((IFriend user) => user.UserId == opponentId), Friend.FriendDetailWindowType.PENDING);
					}
					else if (FriendManager.Instance.Requests.FirstOrDefault((IFriend user) => user.UserId == opponentId) != null)
					{
						SingletonMonoBehaviour<TerminalController>.Instance.PlayerFileController.OpenFriendDetail(FriendManager.Instance.Requests.First((IFriend user) => user.UserId == opponentId), Friend.FriendDetailWindowType.WITHDRAW);
					}
					else
					{
						// The loading window is closed at the start of the callback, whatever the
						// outcome of the lookup.
						SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);
						FriendManager.Instance.GetDetailsByUserId(opponentId, delegate(Exception error, IFriendDetail detail)
						{
							SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();
							// The error argument is not inspected. A null detail alone leads to
							// the dialog, which shows the opponent id to identify the missing
							// player.
							if (detail != null)
							{
								SingletonMonoBehaviour<TerminalController>.Instance.PlayerFileController.OpenUserDetail(detail.FriendId, detail);
							}
							else
							{
								CommonDialogOK dialogOK = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogOK;
								dialogOK.SetAction(null, null);
								string info = string.Format("プレイヤー情報が取得できませんでした。\n OpponentId : {0}", opponentId);
								dialogOK.SetInfo("エラー", info);
								dialogOK.Open(CommonDialogOK.ButtonType.CLOSE);
							}
						});
					}
				}).AddTo(this);
			}
		}
	}
}
