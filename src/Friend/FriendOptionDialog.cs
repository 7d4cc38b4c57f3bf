/*
 * Option dialog for one friend, whose id must be set with SetFriendData before a button is used.
 * Initialize subscribes three buttons for the life of the dialog's GameObject. The notice button
 * asks a yes/no question, then closes this dialog, logs the answer and closes the friend detail.
 * The release button destroys this dialog before asking for confirmation, and a yes removes the
 * friend and closes the detail. The close button closes and destroys the dialog.
 */
using System;
using Alralin.Modules.Managers;
using General;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Friend
{
    public class FriendOptionDialog : CommonDialogBase
    {
        [SerializeField]
        private Button friendNoticeButton;
        [SerializeField]
        private Button releaseFriendButton;
        [SerializeField]
        private Button closeButton;

        string userId;
        
        public void SetFriendData(string userId)
        {
            this.userId = userId;
        }

        public void Initialize(UnityAction i_Open, UnityAction i_Close, UnityAction i_Tap, bool i_IsUseMask)
        {
            friendNoticeButton.OnClickAsObservable().Subscribe(_ =>
            {
                FriendCommonDialogManager.OpenSelectDialog(string.Empty, "フレンドのオンライン通知を受け取りますか？", (isYes) =>
                {
                    Close();
                    if (isYes)
                        Debug.Log("Notice On");
                    else
                        Debug.Log("Notice Off");

                    CloseDetail();
                });
            }).AddTo(gameObject);

            releaseFriendButton.OnClickAsObservable().Subscribe(_ =>
            {
                Destroy(gameObject);

                FriendCommonDialogManager.OpenSelectDialog("フレンド解除", "フレンドを解除しますか？", (isYes) =>
                {
                    if (isYes)
                    {
                        RemoveFriend(userId);
                        CloseDetail();
                    }
                });
            }).AddTo(gameObject);

            closeButton.OnClickAsObservable().Subscribe(_ =>
            {
                Close();
                Destroy(gameObject);
            }).AddTo(gameObject);
        }

        /// <summary>
        /// Uses FriendController's detail toggle when one is in the scene, else closes a standalone
        /// FriendDetailController if found; with neither present nothing happens.
        /// </summary>
        void CloseDetail()
        {
            if(FindObjectOfType<FriendController>() != null)
                SingletonMonoBehaviour<FriendController>.Instance.SetFriendDetailActive(false);
            else
            {
                var friendDetail = FindObjectOfType<FriendDetailController>();
                if(friendDetail != null)
                    friendDetail.OnClose();
            }
        }

        /// <summary>
        /// With a FriendListController loaded, removal goes through it; otherwise FriendManager
        /// deletes the friend directly and only a failure is reported, by message, to ErrorLogging.
        /// </summary>
        void RemoveFriend(string i_UserId)
        {
            if (FindObjectOfType<FriendListController>() != null)
            {
                SingletonMonoBehaviour<FriendListController>.Instance.RemoveFriend(i_UserId);
            }
            else
            {
                FriendManager.Instance.DeleteFriend(i_UserId, ex =>
                {
                    if (ex != null)
                    {
                        SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(ex.Message);
                    }
                });
            }
        }
    }
}
