/*
 * Shows one user on a row of the friend list and tracks whether that row is selected. Initialize
 * binds the user data, fills the name and status text and waits for the background sprite that
 * matches the window type. It then registers the click handler and creates the selection property,
 * whose value shows or hides selectImage. A click resets the other rows through FriendController,
 * shows the user in the detail window and marks this row selected.
 */
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using General;
using Alralin.Modules.Data.interfaces;

namespace Friend
{
    public class FriendListItem : MonoBehaviour
    {
        [SerializeField] private Text userNameText; //プレイヤー名
        [SerializeField] private Text stateText; //オンライン状態、ログイン日
        [SerializeField] private Image backGround;
        [SerializeField] private Image selectImage;
        /// <summary>
        /// Created only at the end of Initialize, so IsOn cannot be used until the first Initialize
        /// has run through. Each Initialize replaces it with a new property set to false.
        /// </summary>
        private ReactiveProperty<bool> isOn; //選択状態にあるかどうか
        public bool IsOn
        {
            get { return isOn.Value; }
            set { isOn.Value = value; }
        }

        private IFriend friendUserData;
        public IFriend FriendUserData { get { return friendUserData; } }
        //初期化処理/////////////////////////////////////////////////
        public IEnumerator Initialize(IFriend friendData, FriendDetailWindowType windowType)
        {
            //各種データ参照
            friendUserData = friendData; //プレイヤーID
            userNameText.text = friendData.Name; //プレイヤー名

            // The window type picks both the status text and the background. NORMAL shows the
            // online state or the time since last login; PENDING shows the approval label with the
            // time since the request; REQUEST and WITHDRAW show a fixed pending label.
            if (windowType == FriendDetailWindowType.NORMAL)
            {
                //フレンド
                if (friendData.State != null && friendData.State.IsOnline)
                {
                    //オンラインならオンライン状態が表示
                    stateText.text = friendData.State.ToString();

                    //背景をブルー(アクティブ)に

                    yield return TextureAtlasManager.Instance
                        .LoadSpriteAsObservable(FriendListDefine.listItemTexturePath, "name_frame_blue")
                        .StartAsCoroutine(sprite => { backGround.sprite = sprite; });
                }
                else
                {
                    //経過時刻をそのまま呼び出し元から参照
                    stateText.text = GetTimeSpan(friendData.LastLoginAt);

                    //背景をグレー(非アクティブ)に
                    yield return TextureAtlasManager.Instance
                        .LoadSpriteAsObservable(FriendListDefine.listItemTexturePath, "name_frame_gray")
                        .StartAsCoroutine(sprite => { backGround.sprite = sprite; });
                }
            }
            else if (windowType == FriendDetailWindowType.PENDING)
            {
                //フレンド申請通知
                stateText.text = "承認\n" + GetTimeSpan(friendData.RequestDate);

                //背景をグリーンに
                yield return TextureAtlasManager.Instance
                    .LoadSpriteAsObservable(FriendListDefine.listItemTexturePath, "name_frame_green")
                    .StartAsCoroutine(sprite => { backGround.sprite = sprite; });
            }
            else if (windowType == FriendDetailWindowType.REQUEST || windowType == FriendDetailWindowType.WITHDRAW)
            {
                //申請者
                stateText.text = "申請中";

                //背景をパープルに
                yield return TextureAtlasManager.Instance
                    .LoadSpriteAsObservable(FriendListDefine.listItemTexturePath, "name_frame_purple")
                    .StartAsCoroutine(sprite => { backGround.sprite = sprite; });
            }
            else
            {
                // Any other window type clears the status text and leaves the background sprite
                // unchanged.
                stateText.text = string.Empty;
            }

            //プレイヤーリストアイテム押下時イベント登録
            gameObject.GetComponent<Button>().OnClickAsObservable()
                .Subscribe(_ =>
                {
                    //向かって右側に詳細ウィンドウを表示
                    SingletonMonoBehaviour<FriendController>.Instance.FriendItemsListReset();
                    // The handler captures the friendData and windowType of this Initialize call.
                    SingletonMonoBehaviour<FriendDetailController>.Instance.SetData(friendData, windowType);
                    FindObjectOfType<LastestBattleUserItem>().SetSelectImage(false);

                    isOn.Value = true;
                })
                .AddTo(this);

            //リストアイテム選択設定
            isOn = new ReactiveProperty<bool>(false);
            // The subscription applies the initial false value at once, so a re-initialized row
            // starts with selectImage hidden.
            isOn
                .Subscribe(val => { selectImage.enabled = val; })
                .AddTo(this);

            yield break;
        }

        /// <summary>
        /// Formats the elapsed time by its largest nonzero TimeSpan component. For example, 1 day 5
        /// hours gives "1日前", 2 hours 40 minutes gives "2時間前" and 45 seconds gives "45秒前". A
        /// difference under one second, or a time in the future, returns an empty string.
        /// </summary>
        private string GetTimeSpan(DateTime oldTime)
        {
            // DateTime subtraction ignores Kind, so oldTime is treated as if it shares the time
            // base of the local DateTime.Now.
            DateTime nowDate = DateTime.Now;
            TimeSpan timeSpan = nowDate - oldTime;
            if (timeSpan.Days > 0)
            {
                return $"{timeSpan.Days}日前";
            }

            if (timeSpan.Hours > 0)
            {
                return $"{timeSpan.Hours}時間前";
            }

            if (timeSpan.Minutes > 0)
            {
                return $"{timeSpan.Minutes}分前";
            }

            if (timeSpan.Seconds > 0)
            {
                return $"{timeSpan.Seconds}秒前";
            }

            return string.Empty;
        }
    }
}
