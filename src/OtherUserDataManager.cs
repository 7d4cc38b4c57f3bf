/*
 * Loads other players' profiles from Resources as UniRx observables. GetOtherUserData starts an
 * asynchronous Resources load and parses the finished text asset with JsonUtility. The latest
 * opponent and the friend search both reuse it with fixed profile numbers. The friend search also
 * stores its result, or clears it, on FriendUserManager.
 */
using System;
using System.Linq;

using UniRx;

using DeckEdit;

using UnityEngine;

using Friend;

//相手プレイヤーの情報を管理するクラス
public class OtherUserDataManager 
{
    private static readonly string userDataPath = "Texts/OtherUser/";

    /// <summary>
    /// ユーザーデータを取得
    /// </summary>
    /// <param name="userID">ユーザーID</param>
    public static IObservable<OtherUserData> GetOtherUserData(int userID) {
        // Pads to two digits, so 7 becomes "07" and loads Texts/OtherUser/User07, while 12 loads
        // User12.
        string param = userID > 9 ? userID.ToString() : string.Format("0{0}", userID);
        var resourceRequest = Resources.LoadAsync<TextAsset>(userDataPath + "User" + param);
        return resourceRequest.AsAsyncOperationObservable()
            .Where(rq => rq.isDone)
            .Select(rq => {
                var uText = rq.asset as TextAsset;
                // If no asset exists at the path, uText is null and this throws. The error then
                // arrives in the stream's error channel.
                return JsonUtility.FromJson<OtherUserData>(uText.text);
            });
    }

    /// <summary>
    /// 最近対戦した相手のデータを取得
    /// </summary>
    public static IObservable<OtherUserData> GetLastestBattleUser(int myUserID) {

        // Always loads the profile stored as User10.
        return GetOtherUserData(10);
    }

    public static IObservable<bool> SeachFriend(string friendID) {
        //3割の確立で見つからない
        float per = UnityEngine.Random.Range(0f, 1f);
        if(per < 0.3f) {
            FriendUserManager.Instance.FriendSearchResult = null;
            return Observable.Return(false);
        }

        // Otherwise profile User9 is loaded and stored as the search result before true is
        // emitted. The result is set only once someone subscribes.
        return GetOtherUserData(9)
            .SelectMany(userData => {
                FriendUserManager.Instance.FriendSearchResult = userData;
                return Observable.Return(true);
            });
    }

}
