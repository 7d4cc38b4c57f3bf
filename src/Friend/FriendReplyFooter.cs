/*
 * Yes/no footer for a pending friend request. Initialize disposes the previous pair of
 * subscriptions and wires new ones by window type. PENDING shows an accept prompt where yes
 * accepts and no rejects; WITHDRAW shows a withdraw prompt where yes cancels the request and no
 * only closes. Each button answers one click, and the detail view is closed as soon as the request
 * is sent, without waiting for the server. A successful answer removes the entry through
 * FriendListController when one is loaded, while a failure is reported to ErrorLogging. Other
 * window types leave the message and buttons unwired.
 */
using System;
using Alralin.Modules.Managers;
using General;
using Mission;
using TopMenu;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Friend
{
    public class FriendReplyFooter : MonoBehaviour
    {
        [SerializeField]
        private Button yes;
        [SerializeField]
        private Button no;
        [SerializeField]
        private Text message;

        private IDisposable yesAction;
        private IDisposable noAction;


        public void Initialize(string userId, string userName, FriendDetailWindowType windowType)
        {
            // Disposing first keeps a re-initialized footer from running two handlers per click;
            // Take(1) also ends each subscription after its first click.
            if (this.yesAction != null)
            {
                this.yesAction.Dispose();
            }

            if (this.noAction != null)
            {
                this.noAction.Dispose();
            }

            if (windowType == FriendDetailWindowType.PENDING)
            {
                message.text = string.Format("{0}さんからの\nフレンド申請を承認しますか?", userName);

                this.yesAction = yes.OnClickAsObservable().Take(1).Subscribe(_ =>
                {
                    FriendManager.Instance.AcceptFriendRequest(userId, ex =>
                    {
                        if (ex == null)
                        {
                            RemoveDemand(userId);


                            // After a successful accept it waits one second, then opens the
                            // mission window if a mission is completed and the active scene is not
                            // "battle"; the timer is tied to this component and is dropped if it
                            // is destroyed within that second.
                            Observable.Timer(TimeSpan.FromSeconds(1f)).Take(1).Subscribe(__ =>
                            {
                                    //ミッション判定
                                    if (SingletonMonoBehaviour<MissionManager>.Instance.IsCompletedMission())
                                    {
                                        if (CurrentSceneManager.Instance.ActiveScene != "battle")
                                        {
                                            var missionDialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogMission;
                                            missionDialog.SetAction(null, () => { });
                                            missionDialog.OpenMissionWindow();
                                        }
                                    }
                            }).AddTo(this);
                        }
                        else
                        {
                            SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(ex.Message);
                        }
                    });

                    // Runs right after the request is sent, so the server callback may arrive
                    // after the detail has already closed.
                    CloseDetail();
                }).AddTo(this);

                this.noAction = no.OnClickAsObservable().Take(1).Subscribe(_ =>
                {
                    FriendManager.Instance.RejectFriendRequest(userId, ex =>
                    {
                        if (ex == null)
                        {
                            RemoveDemand(userId);
                        }
                        else
                        {
                            SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(ex.Message);
                        }
                    });

                    CloseDetail();
                }).AddTo(this);
            }
            else if (windowType == FriendDetailWindowType.WITHDRAW)
            {
                message.text = string.Format("{0}さんへの\nフレンド申請を取り下げますか?", userName);

                this.yesAction = yes.OnClickAsObservable().Take(1).Subscribe(_ =>
                {
                    FriendManager.Instance.CancelFriendRequest(userId, ex =>
                    {
                        if (ex == null)
                        {
                            RemoveDemand(userId);
                        }
                        else
                        {
                            SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(ex.Message);
                        }
                    });

                    CloseDetail();
                }).AddTo(this);

                // In WITHDRAW mode "no" makes no server call and only closes the detail.
                this.noAction = no.OnClickAsObservable().Take(1).Subscribe(_ =>
                {
                    CloseDetail();
                }).AddTo(this);
            }
        }

        /// <summary>
        /// Prefers FriendController's detail toggle, falls back to a standalone
        /// FriendDetailController, and does nothing if neither exists.
        /// </summary>
        private void CloseDetail()
        {
            if(FindObjectOfType<FriendController>() != null)
                SingletonMonoBehaviour<FriendController>.Instance.SetFriendDetailActive(false);
            else
            {
                var friendDetail = FindObjectOfType<FriendDetailController>();
                if (friendDetail != null)
                    friendDetail.OnClose();
            }
        }

        /// <summary>
        /// Without a FriendListController in the scene no local entry is removed; the server-side
        /// change still stands.
        /// </summary>
        private void RemoveDemand(string i_UserId)
        {
            if (FindObjectOfType<FriendListController>() != null)
            {
                SingletonMonoBehaviour<FriendListController>.Instance.RemoveDemand(i_UserId);
            }
        }
    }
}
