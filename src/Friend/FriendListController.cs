/*
 * Builds and maintains the friend screen's scrolling list of FriendListItem rows, switching
 * between a friend tab and a combined invitation and request tab. Initialize must run first. It
 * fills the friend tab, wires the two tab buttons, starts a one-minute refresh timer and
 * subscribes to the FriendManager change events, which it unsubscribes on destroy. Three lists
 * hold the row objects for friends, invitations and requests, and listType decides which tab the
 * events and refreshes apply to. Full rebuilds clear all rows, while updates reuse surviving rows
 * by position and append rows for new entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.Friend.Data;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using General;

namespace Friend
{
    public class FriendListController : SingletonMonoBehaviour<FriendListController>
    {
        /// <summary>
        /// Tab currently shown. FRIEND is the first member, so a new controller starts on the
        /// friend tab, which matches the list Initialize builds.
        /// </summary>
        public enum ListType
        {
            FRIEND,
            REQUEST
        }

        [SerializeField] private FriendListScrollSnap scrollView; //スクロールビュー
        [SerializeField] private GameObject friendListItemPrefab; //フレンドリストアイテムプレハブ
        [SerializeField] private Button friendListButton; //ボタン
        [SerializeField] private Button demandListButton; //ボタン
        [SerializeField] private LastestBattleUserItem lastestBattleUserItem;

        /// <summary>
        /// Row objects parented under the scroll content, in display order. friendList is filled
        /// only on the friend tab; invitationList and requestList are filled together on the other
        /// tab.
        /// </summary>
        private List<GameObject> friendList = new List<GameObject>(); //フレンド一覧
        private List<GameObject> invitationList = new List<GameObject>(); //招待一覧
        private List<GameObject> requestList = new List<GameObject>(); //申請中一覧

        private ListType listType;
        public ListType FriendListType { get { return listType; } }
        /// <summary>
        /// Handle of the one-minute refresh timer. The update methods dispose and recreate it, so
        /// Initialize must have set it before UpdateFriendList or UpdateDemandList is called.
        /// </summary>
        private IDisposable listUpdateDisposable;

        //初期化処理/////////////////////////////////////////////////
        public IEnumerator Initialize()
        {
            // Builds the initial friend rows for the default FRIEND tab.
            SetFriendList();

            //フレンドタブ選択
            friendListButton.OnClickAsObservable()
                .Subscribe(_ =>
                {
                    // Clicking the friend tab while it is already active does nothing. Switching
                    // swaps both tab sprites, rebuilds the rows, hides the detail window and
                    // deselects the latest-battle item.
                    if (listType == ListType.REQUEST)
                    {
                        // The sprite loads finish asynchronously and nothing waits for them, so
                        // the list switch below happens at once.
                        TextureAtlasManager.Instance
                            .LoadSpriteAsObservable(FriendListDefine.tabTextrePath, "tab_friend_on")
                            .Subscribe(sprite => { friendListButton.image.sprite = sprite; })
                            .AddTo(this);
                        TextureAtlasManager.Instance
                            .LoadSpriteAsObservable(FriendListDefine.tabTextrePath, "tab_request_off")
                            .Subscribe(sprite => { demandListButton.image.sprite = sprite; })
                            .AddTo(this);

                        listType = ListType.FRIEND;
                        // This is a full rebuild: ListClear destroys the invitation and request
                        // rows before the friend rows are created.
                        SetFriendList();
                        SingletonMonoBehaviour<FriendController>.Instance.SetFriendDetailActive(false);
                        lastestBattleUserItem.SetSelectImage(false);
                    }
                })
                .AddTo(this);

            //申請中・招待タブ選択
            demandListButton.OnClickAsObservable()
                .Where(_ => listType == ListType.FRIEND)
                .Subscribe(_ =>
                {
                    if (listType == ListType.FRIEND)
                    {
                        TextureAtlasManager.Instance
                            .LoadSpriteAsObservable(FriendListDefine.tabTextrePath, "tab_friend_off")
                            .Subscribe(sprite => { friendListButton.image.sprite = sprite; })
                            .AddTo(this);
                        TextureAtlasManager.Instance
                            .LoadSpriteAsObservable(FriendListDefine.tabTextrePath, "tab_request_on")
                            .Subscribe(sprite => { demandListButton.image.sprite = sprite; })
                            .AddTo(this);

                        // From here on, invitation and request events are processed and friend
                        // events are skipped, per the guards in the handlers below.
                        listType = ListType.REQUEST;
                        SetDemandList();
                        SingletonMonoBehaviour<FriendController>.Instance.SetFriendDetailActive(false);
                        lastestBattleUserItem.SetSelectImage(false);
                    }
                })
                .AddTo(this);

            //一定間隔毎にリストUpdate
            listUpdateDisposable = SetListUpdateStream();

            //フレンドリスト更新イベント
            EventHandler<FriendChangedArgs> friendChangedHandler = null;
            // Each handler is kept in a local so the same delegate instance can be removed in the
            // OnDestroy subscription. Friend events are ignored while the request tab is shown,
            // because switching back rebuilds the whole list anyway.
            friendChangedHandler = (sender, args) =>
            {
                if (listType == ListType.REQUEST)
                {
                    return;
                }

                // A removal deletes only the matching row and lets the detail controller react to
                // that user. An addition runs the full diff in UpdateFriendList. Any other change
                // type is ignored.
                if (args.ChangeType == FriendChangeType.Removed)
                {
                    RemoveFriendListItem(args.UserId);
                    //Friend詳細Windowが開いているのであれば閉じる
                    SingletonMonoBehaviour<FriendDetailController>.Instance.FriendRemoveAction(args.UserId);
                }
                else if (args.ChangeType == FriendChangeType.Added)
                {
                    UpdateFriendList();
                }
            };
            FriendManager.Instance.FriendsListChanged += friendChangedHandler;

            //招待リスト更新イベント
            EventHandler<FriendChangedArgs> invitationListChangedHandler = null;
            // Invitation and request events share one path. RemoveDemand searches both row lists
            // and UpdateDemandList refreshes both, so it does not matter which list the user left.
            invitationListChangedHandler = (sender, args) =>
            {
                if (listType == ListType.FRIEND)
                {
                    return;
                }

                if (args.ChangeType == FriendChangeType.Removed)
                {
                    RemoveDemand(args.UserId);
                    //Friend詳細Windowが開いているのであれば閉じる
                    SingletonMonoBehaviour<FriendDetailController>.Instance.FriendRemoveAction(args.UserId);
                }
                else if (args.ChangeType == FriendChangeType.Added)
                {
                    UpdateDemandList();
                }
            };
            FriendManager.Instance.InvitationListChanged += invitationListChangedHandler;

            //申請者リスト更新イベント
            EventHandler<FriendChangedArgs> requestListChangedHandler = null;
            requestListChangedHandler = (sender, args) =>
            {
                if (listType == ListType.FRIEND)
                {
                    return;
                }

                if (args.ChangeType == FriendChangeType.Removed)
                {
                    RemoveDemand(args.UserId);
                    //Friend詳細Windowが開いているのであれば閉じる
                    SingletonMonoBehaviour<FriendDetailController>.Instance.FriendRemoveAction(args.UserId);
                }
                else if (args.ChangeType == FriendChangeType.Added)
                {
                    UpdateDemandList();
                }
            };
            FriendManager.Instance.RequestListChanged += requestListChangedHandler;

            //ObservableTriggerの購読解除
            this.OnDestroyAsObservable()
                .Subscribe(_ =>
                {
                    // Removing the handlers on destroy stops FriendManager from calling back into
                    // a destroyed controller.
                    FriendManager.Instance.FriendsListChanged -= friendChangedHandler;
                    FriendManager.Instance.InvitationListChanged -= invitationListChangedHandler;
                    FriendManager.Instance.RequestListChanged -= requestListChangedHandler;
                })
                .AddTo(this);

            // As a coroutine, Initialize finishes only after the latest-battle item has
            // initialized.
            yield return StartCoroutine(lastestBattleUserItem.Initialize());
        }

        //////////////////////////
        //フレンドセットアップ//
        private void SetFriendList()
        {
            // All existing rows of the three lists are destroyed first, so a tab switch never
            // leaves rows from the other tab.
            ListClear();

            if (FriendManager.Instance.Friends != null && FriendManager.Instance.Friends.Count > 0)
            {
                // Rows are created with the latest login first. For example, logins at 10:00,
                // 12:00 and 09:00 are shown in the order 12:00, 10:00, 09:00.
                var sortedFriendList = GetSortedListAtLoginDate(FriendManager.Instance.Friends);

                //フレンドリストUI生成
                for (int i = 0; i < sortedFriendList.Count; i++)
                {
                    // Rows are added to friendList in the same order they are parented, so
                    // friendList index i matches sorted entry i; UpDataList relies on this. Each
                    // row's Initialize runs as its own coroutine and nothing waits for it.
                    var listItem = UnityEx.CreateAddChild(scrollView.content.gameObject, friendListItemPrefab);
                    friendList.Add(listItem);

                    //listItemデータ設定
                    StartCoroutine(listItem.GetComponent<FriendListItem>()
                        .Initialize(sortedFriendList[i], FriendDetailWindowType.NORMAL));
                }
            }

            // The scroll view is initialized only when at least one row exists.
            if (friendList.Count > 0)
            {
                StartCoroutine(scrollView.Initialize());
            }
        }

        //リクエストセットアップ//
        private void SetDemandList()
        {
            ListClear();

            if (FriendManager.Instance.Invitations != null && FriendManager.Instance.Invitations.Count > 0)
            {
                // Invitations come first, newest request date first, as PENDING rows. Requests
                // follow in the order the manager holds them, unsorted, as WITHDRAW rows.
                var sortedInvitationList = GetSortedListAtRequestDate(FriendManager.Instance.Invitations);
                sortedInvitationList.ForEach(invitation =>
                {
                    var listItem = UnityEx.CreateAddChild(scrollView.content.gameObject, friendListItemPrefab);
                    invitationList.Add(listItem);
                    StartCoroutine(listItem.GetComponent<FriendListItem>()
                        .Initialize(invitation, FriendDetailWindowType.PENDING));
                });
            }

            if (FriendManager.Instance.Requests != null && FriendManager.Instance.Requests.Count > 0)
            {
                FriendManager.Instance.Requests.ForEach(request =>
                {
                    var listItem = UnityEx.CreateAddChild(scrollView.content.gameObject, friendListItemPrefab);
                    requestList.Add(listItem);
                    StartCoroutine(listItem.GetComponent<FriendListItem>()
                        .Initialize(request, FriendDetailWindowType.WITHDRAW));
                });
            }

            if (invitationList.Count > 0 || requestList.Count > 0)
            {
                StartCoroutine(scrollView.Initialize());
            }
        }
        ///////////////////////////////////////////////////////////////

        //フレンドリストアップデート/////////////////////////////

        //フレンドリストアップデート//
        public void UpdateFriendList()
        {
            // The timer is stopped during the update and restarted at the end, so the next
            // automatic refresh comes one minute after this call. This also holds when the timer
            // itself triggered the call.
            listUpdateDisposable.Dispose();

            // Destroys rows whose friend data is no longer contained in FriendManager.Friends.
            // ToList iterates over a copy so friendList can be changed inside the loop.
            friendList.ToList().ForEach(friendItem =>
            {
                if (!FriendManager.Instance.Friends.Contains(friendItem.gameObject.GetComponent<FriendListItem>().FriendUserData))
                {
                    Destroy(friendItem);
                    friendList.Remove(friendItem);
                }
            });

            // The surviving rows are then rebound by position to the freshly sorted list, and any
            // extra friends get new rows.
            var sortedList = GetSortedListAtLoginDate(FriendManager.Instance.Friends).AsReadOnly();

            UpDataList(sortedList, friendList, FriendDetailWindowType.NORMAL);

            //Friend詳細Windowが開いているのであれば再描画
            if ((FindObjectOfType<FriendDetailController>()).isActive)
            {
                // The detail window is redrawn only while it is active, so its contents follow the
                // refreshed rows.
                SingletonMonoBehaviour<FriendDetailController>.Instance.UpDateFriendDetail();
            }

            listUpdateDisposable = SetListUpdateStream();
        }

        //フレンドリスト更新(招待＋フレンド申請)//
        public void UpdateDemandList()
        {
            // Runs the same diff as UpdateFriendList, separately for invitations and requests, so
            // each keeps its own row list and window type.
            listUpdateDisposable.Dispose();

            invitationList.ToList().ForEach(friendItem =>
            {
                if (!FriendManager.Instance.Invitations.Contains(friendItem.gameObject.GetComponent<FriendListItem>().FriendUserData))
                {
                    Destroy(friendItem);
                    invitationList.Remove(friendItem);
                }
            });

            requestList.ToList().ForEach(friendItem =>
            {
                if (!FriendManager.Instance.Requests.Contains(friendItem.gameObject.GetComponent<FriendListItem>().FriendUserData))
                {
                    Destroy(friendItem);
                    requestList.Remove(friendItem);
                }
            });

            var sortedInvitationList = GetSortedListAtRequestDate(FriendManager.Instance.Invitations).AsReadOnly();

            UpDataList(sortedInvitationList, invitationList, FriendDetailWindowType.PENDING);
            // Requests are passed unsorted, in the same order SetDemandList uses.
            UpDataList(FriendManager.Instance.Requests, requestList, FriendDetailWindowType.WITHDRAW);

            //Friend詳細Windowが開いているのであれば再描画
            if ((FindObjectOfType<FriendDetailController>()).isActive)
            {
                SingletonMonoBehaviour<FriendDetailController>.Instance.UpDateFriendDetail();
            }

            listUpdateDisposable = SetListUpdateStream();
        }

        //リストアイテム更新//
        private void UpDataList(ReadOnlyCollection<IFriend> requestList, List<GameObject> objList, FriendDetailWindowType windowType)
        {
            // An empty source list leaves objList as it is.
            if (requestList.Count == 0)
            {
                return;
            }

            // Rows are matched to entries by index. With 2 surviving rows and 4 entries, rows 0
            // and 1 are re-initialized with entries 0 and 1, and entries 2 and 3 get new rows.
            for (var i = 0; i < requestList.Count; i++)
            {
                if (i < objList.Count)
                {
                    var item = objList[i].GetComponent<FriendListItem>();

                    // Initialize replaces the row's selection property with a new one set to
                    // false. The old selection is therefore read here and restored once the
                    // re-initialization coroutine completes, so the selection stays with the
                    // position rather than with the user.
                    var isOn = item.IsOn;

                    Observable.FromCoroutine(() => item.Initialize(requestList[i], windowType))
                        .Subscribe(_ =>
                        {
                            if (isOn)
                            {
                                item.IsOn = isOn;
                            }
                        })
                        .AddTo(objList[i]);
                }
                else
                {
                    var newItem = UnityEx.CreateAddChild(scrollView.content.gameObject, friendListItemPrefab);

                    if (requestList.Count > 0 && objList.Count > 0)
                    {
                        // A new row is placed directly after the last row of this list, which
                        // keeps invitation rows ahead of request rows in the shared content. When
                        // objList is empty, the row stays where CreateAddChild put it.
                        newItem.transform.SetSiblingIndex(objList.Last().transform.GetSiblingIndex() + 1);
                    }

                    objList.Add(newItem);

                    StartCoroutine(newItem.GetComponent<FriendListItem>().Initialize(requestList[i], windowType));
                }
            }
        }

        //呼び出し元//
        //フレンドリストから削除
        public void RemoveFriend(string userID)
        {
            // Only asks FriendManager to delete the friend and reports a failure through
            // ErrorLogging. It does not touch any rows itself.
            FriendManager.Instance.DeleteFriend(userID, ex =>
            {
                if (ex != null)
                {
                    SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(ex.Message);
                }
            });
        }

        private void RemoveFriendListItem(string userId)
        {
            // Destroys every row whose user id matches, iterating over a copy so rows can be
            // removed from friendList during the loop.
            friendList.ToList().ForEach(friendItem =>
            {
                if (friendItem.gameObject.GetComponent<FriendListItem>().FriendUserData.UserId == userId)
                {
                    Destroy(friendItem);
                    friendList.Remove(friendItem);
                }
            });
        }

        //申請中・招待リストから削除//
        public void RemoveDemand(string userID)
        {
            // The same id is looked up in both the invitation rows and the request rows, and only
            // the first match in each list is removed.
            GameObject invitation = invitationList.FirstOrDefault(f => f.GetComponent<FriendListItem>().FriendUserData.UserId == userID);

            if (invitation != null)
            {
                Destroy(invitation);
                invitationList.Remove(invitation);
            }

            GameObject request = requestList.FirstOrDefault(f => f.GetComponent<FriendListItem>().FriendUserData.UserId == userID);
            if (request != null)
            {
                Destroy(request);
                requestList.Remove(request);
            }
        }

        /// <summary>
        /// The subscription is also tied to this component with AddTo, so it ends when the
        /// controller is destroyed. Each tick refreshes whichever tab is active.
        /// </summary>
        private IDisposable SetListUpdateStream()
        {
            return Observable
                .Interval(System.TimeSpan.FromMinutes(1d))
                .Subscribe(_ =>
                {
                    if (listType == ListType.FRIEND)
                    {
                        UpdateFriendList();
                    }
                    else
                    {
                        UpdateDemandList();
                    }

                    Debug.Log("List Updated!!");
                })
                .AddTo(this);
        }

        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, but the lists are cleared at once
        /// so later code no longer sees the old rows.
        /// </summary>
        private void ListClear()
        {
            if (friendList.Count > 0)
            {
                friendList.ForEach(item =>
                {
                    Destroy(item.gameObject);
                });
                friendList.Clear();
            }

            if (invitationList.Count > 0)
            {
                invitationList.ForEach(item =>
                {
                    Destroy(item.gameObject);
                });
                invitationList.Clear();
            }

            if (requestList.Count > 0)
            {
                requestList.ForEach(item =>
                {
                    Destroy(item.gameObject);
                });
                requestList.Clear();
            }
        }

        //全アイテムの選択を解除する//
        public void ListItemsReset()
        {
            // Searches the content's children rather than the row lists, so rows of any tab are
            // deselected, including rows whose Destroy has not yet taken effect.
            scrollView.content.GetComponentsInChildren<FriendListItem>()
                .ForEach(item => { item.IsOn = false; });
        }

        public void SetSelect(string userId)
        {
            // Selects every row of the current tab with the given user id and deselects the rest
            // of that tab. Rows of the hidden tab are left unchanged.
            if (listType == ListType.FRIEND)
            {
                friendList.ForEach(item =>
                {
                    var friendItem = item.GetComponent<FriendListItem>();

                    if (friendItem.FriendUserData.UserId == userId)
                    {
                        friendItem.IsOn = true;
                    }
                    else
                    {
                        friendItem.IsOn = false;
                    }
                });
            }
            else
            {
                List<GameObject> itemList = new List<GameObject>();
                itemList.AddRange(invitationList);
                itemList.AddRange(requestList);

                itemList.ForEach(item =>
                {
                    var friendItem = item.GetComponent<FriendListItem>();

                    if (friendItem.FriendUserData.UserId == userId)
                    {
                        friendItem.IsOn = true;
                    }
                    else
                    {
                        friendItem.IsOn = false;
                    }
                });
            }
        }

        /// <summary>
        /// 最終ログイン日でソートしてからリスト化する
        /// </summary>
        public List<IFriend> GetSortedListAtLoginDate(ReadOnlyCollection<IFriend> list)
        {
            // OrderByDescending is a stable sort, so friends with equal login times keep the
            // manager's order.
            return list.OrderByDescending(f => f.LastLoginAt).ToList();
        }

        /// <summary>
        /// リクエスト日でソートしてからリスト化する
        /// </summary>
        public List<IFriend> GetSortedListAtRequestDate(ReadOnlyCollection<IFriend> list)
        {
            // Uses the same ordering by RequestDate, most recent first, for the invitation rows.
            return list.OrderByDescending(f => f.RequestDate).ToList();
        }
    }
}
