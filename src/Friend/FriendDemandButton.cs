/*
 * Binds a friend-request button to one user. One click checks the friend capacity, sends the
 * request, reports the result in a notice dialog and may then show the mission window. The same
 * click also closes whichever detail view is on screen.
 */
using Alralin.Modules.Managers;
using General;
using Mission;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Friend
{
    public class FriendDemandButton : MonoBehaviour
    {
        IDisposable buttonAction;
        public void Initialize(string userID)
        {
            var button = GetComponent<Button>();
            // Disposing the previous subscription stops a reused button from sending requests for
            // an earlier user when Initialize is called again.
            if (buttonAction != null)
            {
                buttonAction.Dispose();
                buttonAction = null;
            }

            // Take(1) limits each Initialize to a single click.
            buttonAction = button.OnClickAsObservable().Take(1).Subscribe(_ =>
            {
                // Friends, invitations and requests together count toward a cap of 50: 30 + 10 + 9
                // = 49 allows the request, while 30 + 10 + 10 = 50 shows the limit notice instead.
                if (FriendManager.Instance.Friends.Count + FriendManager.Instance.Invitations.Count + FriendManager.Instance.Requests.Count < 50)
                {
                    FriendManager.Instance.SendFriendRequest(userID, ex =>
                    {
                        if (ex != null)
                        {
                            ErrorLogging.Instance.OnNetworkErrorFromErrorList(ex.Message);
                        }
                        else
                        {
                            FriendCommonDialogManager.OpenNoticeDialog("フレンド申請", "フレンド申請を送信しました。",
                                () =>
                                {
                                    // The mission check runs one second after the notice dialog is
                                    // closed.
                                    Observable.Timer(TimeSpan.FromSeconds(1)).Take(1).Subscribe(__ =>
                                    {
                                        if (MissionManager.Instance.IsCompletedMission() && CurrentSceneManager.Instance.ActiveScene != "battle")
                                        {
                                            var d = CommonDialogManager.Instance.DialogMission;
                                            d.SetAction(null, () =>
                                            {
                                                //報酬付与メソッドを叩いても、データを消してるだけで報酬は付与されないので、ここでは何もしない
                                            });
                                            d.OpenMissionWindow();
                                        }
                                    }).AddTo(this);
                                }
                            );
                        }
                    });
                }
                else
                {
                    FriendCommonDialogManager.OpenNoticeDialog("フレンド申請", "フレンド数が上限に達しています");
                }

                //どっちが表示されてるか
                if (FindObjectOfType<FriendController>() != null)
                {
                    FriendController.Instance.SetFriendDetailActive(false);
                }
                else
                {
                    var c = FindObjectOfType<FriendDetailController>();
                    if (c != null)
                    {
                        c.OnClose();
                    }
                }
            }).AddTo(this);
        }
    }
}
