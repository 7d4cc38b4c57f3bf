/*
 * Shows another user's profile in a panel. It loads the friend detail and ranking stats through
 * FriendManager and UserModule, fills the record board and loads the avatar icon, and only then
 * builds a footer whose buttons depend on the window type. The panel is shown and hidden through
 * canvas group alpha. The shown user's ID, the window type, the current footer instance and the
 * close action are kept in fields that decide whether a later call reuses, replaces or skips the
 * footer. Hiding the panel clears the ID and destroys the footer, so the next open builds
 * everything again.
 */
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.User;
using General;
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Dortario.MageSDK.Utils;

//フレンドデータの取得

namespace Friend
{
    /// <summary>
    /// 詳細情報を表示・操作する
    /// </summary>
    public class FriendDetailController : SingletonMonoBehaviour<FriendDetailController>
    {
        #region フィールド

        //#########################################
        // インスペクタ
        //#########################################

        /// <summary>
        /// アバターアイコン
        /// </summary>
        [SerializeField]
        private AgentIconLoader avatarIcon;

        /// <summary>
        /// 実績ボードのGameObject
        /// </summary>
        [SerializeField]
        FriendRecordBoard recordBoardArea;

        /// <summary>
        /// 非表示・表示を切り替えるためのゲームオブジェクト
        /// </summary>
        [SerializeField]
        CanvasGroup canvasGroup;

        /// <summary>
        /// 開いた際のフッターの挙動
        /// </summary>
        private FriendDetailWindowType windowType;

        /// <summary>
        /// footerのゲームオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject footerArea;

        /// <summary>
        /// フレンド申請ボタンのプレハブ
        /// </summary>
        [SerializeField]
        private GameObject demandButton;

        /// <summary>
        /// 申請返答フッターのプレハブ
        /// </summary>
        [SerializeField]
        private GameObject friendAnserFotter;

        /// <summary>
        /// フレンドリスト通常時フッターのプレハブ
        /// </summary>
        [SerializeField]
        private GameObject friendListNormalFotter;

        /// <summary>
        /// 現在プレハブとして生成されているフッター
        /// </summary>
        private GameObject footerObject;

        /// <summary>
        /// 詳細を閉じた際
        /// </summary>
        private Action closeAction;
        #endregion

        /// <summary>
        /// 表示中のユーザーID
        /// </summary>
        string userID=string.Empty;

        /// <summary>
        /// Loading runs asynchronously, but closeAction is stored at once, before the panel
        /// appears.
        /// </summary>
        public void SetData(IFriend userData, FriendDetailWindowType windowType_, Action i_closeAction = null)
        {
            SetFriendDetail(userData, windowType_);
            closeAction = i_closeAction;
        }

        public void SetData(string friendId, IFriendDetail friendDetail, Action i_closeAction = null)
        {
            SetFriendDetail(friendId, friendDetail, i_closeAction);
            // userID is set right away to the viewed user while the stats load continues in the
            // background.
            userID = friendDetail.UserId;
        }

        /// <summary>
        /// Reloads the shown user by searching Friends, then Invitations, then Requests for userID
        /// and using the first match with the current window type; if no list holds the ID, nothing
        /// happens. Because the ID is unchanged, the reload takes the same-user path and keeps the
        /// existing footer.
        /// </summary>
        public void UpDateFriendDetail()
        {
            if (FriendManager.Instance.Friends.FirstOrDefault(user => user.UserId == userID) != null)
            {
                SetFriendDetail(FriendManager.Instance.Friends.First(user => user.UserId == userID), windowType);
            }
            else if (FriendManager.Instance.Invitations.FirstOrDefault(user => user.UserId == userID) != null)
            {
                SetFriendDetail(FriendManager.Instance.Invitations.First(user => user.UserId == userID), windowType);
            }
            else if (FriendManager.Instance.Requests.FirstOrDefault(user => user.UserId == userID) != null)
            {
                SetFriendDetail(FriendManager.Instance.Requests.First(user => user.UserId == userID), windowType);
            }
        }

        /// <summary>
        /// 詳細画面にデータを展開
        /// </summary>
        /// <param name="userData">詳細画面を出したいフレンドデータ</param>
        private void SetFriendDetail(IFriend userData, FriendDetailWindowType windowType_)
        {
            // Two requests are chained: the detail by FriendId, then the stats by the detail's
            // UserId; an error at either step is logged and the panel is left as it was.
            FriendManager.Instance.GetDetailsByFriendId(userData.FriendId, (ex,friendDetail) =>
            {
                if (ex != null)
                {
                    ErrorLogging.Instance.OnNetworkErrorFromErrorList(ex.Message);
                    return;
                }

                UserModule.Instance.GetStats(friendDetail.UserId, (stats, ex_) =>
                 {
                     if (ex_ != null)
                     {
                         Debug.LogError(ex_);
                         return;
                     }
                     //実績ボードを展開
                     SetRecordBoard(userData.FriendId, stats, friendDetail);
                 
                     // The icon key is the parsed avatar ID plus one, so "4" becomes "5"; a
                     // non-numeric AvatarId makes int.Parse throw.
                     var id = (int.Parse(friendDetail.AvatarId) + 1).ToString();
                     // All footer work waits until the icon has loaded.
                     avatarIcon.SetAgent(id).Subscribe(_ =>
                     {
                         //同じユーザーの場合は表示のみ行う
                         if (userData.UserId == userID)
                         {
                             //ユーザーIDを更新
                             userID = userData.UserId;
                             windowType = windowType_;
                             // For the same user the footer is kept as it is; only the window type
                             // is recorded and the panel shown.
                             SetActive(true);
                             return;
                         }

                         //ユーザーIDを更新
                         userID = userData.UserId;

                         //既に生成されている場合は そのフッターの挙動を変更してフッターは生成しない
                         if (footerObject != null)
                         {
                             // A footer of the same type is reinitialized for the new user instead
                             // of being rebuilt; windowType equals windowType_ here, so either one
                             // selects the case.
                             if (windowType == windowType_)
                             {
                                 switch (windowType)
                                 {
                                     case FriendDetailWindowType.NORMAL:
                                         Observable.FromCoroutine(() => footerObject.GetComponent<FriendListNormalFooter>().Initialize(userData)).Subscribe().AddTo(this);
                                         break;
                                     case FriendDetailWindowType.REQUEST:
                                         footerObject.GetComponent<FriendDemandButton>().Initialize(userData.UserId);
                                         break;
                                     case FriendDetailWindowType.PENDING:
                                     case FriendDetailWindowType.WITHDRAW:
                                         footerObject.GetComponent<FriendReplyFooter>().Initialize(userData.UserId, userData.Name, windowType);
                                         break;
                                     default:
                                         // Any window type other than the four handled throws.
                                         throw new UnityException("Out Of Range");
                                 }
                                 return;
                             }

                             //生成されているときに別画面を開いていた場合は、footerはdestroy
                             Destroy(footerObject);
                             footerObject = null;
                         }
                         //更新が無く、開いてなかった場合はFooter自体を生成
                         if (footerObject == null)
                         {
                             // Each window type maps to one footer prefab; PENDING and WITHDRAW
                             // share the reply footer, which is passed the type.
                             switch (windowType_)
                             {
                                 case FriendDetailWindowType.NORMAL:
                                     footerObject = footerArea.CreateAddChild(friendListNormalFotter);
                                     Observable.FromCoroutine(() => footerObject.GetComponent<FriendListNormalFooter>().Initialize(userData)).Subscribe().AddTo(this);

                                     break;
                                 case FriendDetailWindowType.REQUEST:
                                     footerObject = footerArea.CreateAddChild(demandButton);
                                     footerObject.GetComponent<FriendDemandButton>().Initialize(userData.UserId);
                                     break;
                                 case FriendDetailWindowType.PENDING:
                                 case FriendDetailWindowType.WITHDRAW:
                                     footerObject = footerArea.CreateAddChild(friendAnserFotter);
                                     footerObject.GetComponent<FriendReplyFooter>().Initialize(userData.UserId, userData.Name, windowType_);
                                     break;
                                 default:
                                     throw new UnityException("Out Of Range");
                             }
                         }

                         // windowType is recorded after the footer is built for it, so the next
                         // call can compare against it.
                         windowType = windowType_;
                         SetActive(true);

                     }).AddTo(this);
                 });
             
            });
        }

        /// <summary>
        /// 詳細画面にデータを展開
        /// </summary>
        /// <param name="friendId">詳細画面を出したいフレンド</param>
        private void SetFriendDetail(string friendId, IFriendDetail friendDetail, Action i_closeAction = null)
        {
            // Unlike the IFriend overload, this path has no same-user shortcut: any existing
            // footer is replaced by a request button and the window type becomes REQUEST.
            UserModule.Instance.GetStats(friendDetail.UserId, (stats, ex_) =>
            {
                //実績ボードを展開
                SetRecordBoard(friendId, stats, friendDetail);

                var id = (int.Parse(friendDetail.AvatarId) + 1).ToString();
                avatarIcon.SetAgent(id).Subscribe(_ =>
                {
                    if (footerObject != null)
                    {
                        Destroy(footerObject);
                    };
                    //更新処理はなしでフレンド申請ボタンのみ表示
                    footerObject = footerArea.CreateAddChild(demandButton);
                    footerObject.GetComponent<FriendDemandButton>().Initialize(friendDetail.UserId);
                    windowType = FriendDetailWindowType.REQUEST;
                    closeAction = i_closeAction;
                    SetActive(true);
                });
            });
        }

        private void SetRecordBoard(string friendId, IUserRankingStats stats, IFriendDetail friendDetail)
        {
            // Rank must be the exact name of an AgentRankId member, or Enum.Parse throws; the
            // record board receives that member's integer value.
            recordBoardArea.SetView(friendDetail.Name, (int)System.Enum.ToObject(typeof(AgentRankId),
                  (AgentRankId)System.Enum.Parse(typeof(AgentRankId), friendDetail.Rank)), friendId, stats, friendDetail);
        }

        /// <summary>
        /// 詳細を閉じる
        /// </summary>
        public void FriendRemoveAction(string friendId)
        {
            // Only a panel showing the removed ID is hidden; other removals are ignored.
            if (friendId == userID)
            {
                SetActive(false);
                avatarIcon.SetDefault();
                Destroy(footerObject);
            }

        }

        private void OnDisable()
        {
            // Disabling the object destroys the footer but leaves footerObject referring to it;
            // later null checks rely on Unity reporting destroyed objects as null.
            Destroy(footerObject);
        }

        public void OnClose()
        {
            if (closeAction != null)
            {
                closeAction();
            }
            // Clearing the action means it runs at most once until it is set again.
            closeAction = null;
        }

        public void SetActive(bool isActive)
        {
            // Without a canvas group nothing is shown or hidden, and userID is kept.
            if (canvasGroup == null)
            {
                return;
            }

            if (isActive)
            {
                canvasGroup.alpha = 1f;
            }
            else
            {
                canvasGroup.alpha = 0f;
                avatarIcon.SetDefault();
                Destroy(footerObject);
                // Clearing userID makes the next open of the same user take the full path, which
                // builds a new footer.
                userID = string.Empty;
            }
        }

        /// <summary>
        /// True only when alpha is exactly 1, which is the value SetActive(true) sets.
        /// </summary>
        public bool isActive { get { return canvasGroup.alpha == 1f; } }
    }
}
