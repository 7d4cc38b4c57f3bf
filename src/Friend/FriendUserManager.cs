/*
 * Lazily created singleton that holds a friend list and a friend request list. Both are loaded
 * from JSON text assets under Resources and sorted with their comparers. Initialize runs both
 * loaders at once through UniRx and waits until both finish. Other operations act on the in-memory
 * lists and return observables that emit at once, except that approval may wait on fetched user
 * data. Request and approval outcomes are drawn from UnityEngine.Random.
 */
using System;
using Random = UnityEngine.Random;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UniRx;

namespace Friend
{
	public class FriendUserManager {

		//フレンド用のシングルトンの管理クラス
		private static FriendUserManager instance = null;
		public static FriendUserManager Instance {
			get {
				// The instance is made on first read and kept in the static field from then on.
				if (instance == null)
					instance = new FriendUserManager();

				return FriendUserManager.instance;
			}
		}

		//フレンドの情報が詰まったリスト
		private List<OtherUserData> friendList = new List<OtherUserData>();

		//フレンドのパブリック参照用
		public List<OtherUserData> FriendList{
			get{ 
				// This returns the live list, so callers' changes alter the manager's state; after
				// a reload replaces the list, an earlier reference no longer matches.
				return friendList;
			}
		}


		//フレンドリクエストが詰まったリスト
		private List<DemandFriendUserData> demandFriendList = new List<DemandFriendUserData>();

		public List<DemandFriendUserData> DemandFriendList{
			get{ 
				return demandFriendList;
			}
		}

		public OtherUserData FriendSearchResult { get; set; }

		public IEnumerator Initialize()
		{
			var observableList = new[] {
				Observable.FromCoroutine(() => UpDateFriendList()),
					Observable.FromCoroutine(() => UpDateDemandFriendList())
			};
			yield return Observable.WhenAll(observableList).StartAsCoroutine();
		}

		public IEnumerator UpDateFriendList()
		{
			//取得がまだ出来ていないなら、リストの更新を行う
			if( demandFriendList.Count == 0 ){
				var resourceRequest = Resources.LoadAsync<TextAsset>( "Texts/Friend/FriendList" );
				yield return resourceRequest;

				var jsonTextAsset = ( TextAsset )resourceRequest.asset;
				// JsonUtility maps the text into FriendUserDataList, and its FriendList replaces
				// the current list.
				var dataList = JsonUtility.FromJson<FriendUserDataList>( jsonTextAsset.text );
				friendList = dataList.FriendList;
			}
			OtherUserDataComparer com = new OtherUserDataComparer ();
			// Sorting runs on every call, even when nothing was loaded.
			friendList.Sort (com);
		}

		public IEnumerator UpDateDemandFriendList(){
			//リクエストリストの更新を行う
			if (demandFriendList.Count == 0) {
				var resourceRequest = Resources.LoadAsync<TextAsset>("Texts/Friend/DemandFriendList");
				yield return resourceRequest;
				var jsonTextAsset = (TextAsset)resourceRequest.asset;
				// The parsed DemandList replaces the current request list, which is then sorted
				// below.
				demandFriendList = JsonUtility.FromJson<DemandFriendUserDataList> (jsonTextAsset.text).DemandList;
			}
			DemandFriendUserDataComparer com = new DemandFriendUserDataComparer ();
			demandFriendList.Sort (com);
		}











		//フレンドから登録を削除する関
		public IEnumerator TurnOffFriend( OtherUserData userdata ){
			// List.Remove drops the first entry equal to userdata; if there is none, the list is
			// unchanged.
			friendList.Remove (userdata);
			yield break;
		}

		//	フレンドと対戦挑戦する関数
		//	現状ダミーなので、誰と対戦してもすぐに受理する形が取られている。
		public IObservable<bool> ChallengeDuel( string userID ){
			return Observable.Return( true );
		}


		//フレンドにフレンド申請を行う
		public IObservable<DemandFriendStatus> DemandFriend( int userID ){
			// About one call in five returns LIMITOVER without adding anything. Otherwise a
			// REQUEST entry is appended, stamped with DateTime.Today so its time part reads
			// 00/00/00, and SUCCESS is returned.
			float rand = Random.Range (0f, 1f);
			if (rand < 0.2f) {
				return Observable.Return (DemandFriendStatus.LIMITOVER);
			}
			demandFriendList.Add( new DemandFriendUserData( userID, DemandFriendState.REQUEST.ToString(), System.DateTime.Today.ToString( "yyyy/MM/dd HH/mm/ss" ) ) );
			return Observable.Return( DemandFriendStatus.SUCCESS );
		}

		//ダミー用の関数
		public bool DummyWithDraw(){
			float rand = Random.Range (0f, 1f);
			// This returns true about half the time.
			return rand < 0.5f;
		}

		//フレンド申請を承認するファンクション
		public IObservable<ApproveFriendStatus> ApproveFriend( int userID ){
			//リクエストが切れていれば、エラーを返す
			float rand = Random.Range (0f, 1f);
			// The bands are: below 0.2 EXPIRATION, 0.2 to 0.4 WITHDRAW, 0.4 to 0.6 LIMITOVER, and
			// otherwise success; for example, 0.35 gives WITHDRAW.
			if (rand < 0.2f) {
				return Observable.Return ( ApproveFriendStatus.EXPIRATION );
			//リクエストが取り取り消されていれば、取り消されたことを伝えるエラーを返す
			} else if (rand < 0.4f) {
				return Observable.Return (ApproveFriendStatus.WITHDRAW);
			//フレンドリストの上限に達していれば、エラーを返す
			} else if (rand < 0.6f) {
				return Observable.Return (ApproveFriendStatus.LIMITOVER);
			//特に問題が無ければ正常なレスポンスを返す
			} else {
				return OtherUserDataManager.GetOtherUserData(userID)
					.SelectMany( newUserData => {
						// The user is added inside SelectMany, so the friend list grows only once
						// the result is subscribed and the fetch emits.
						friendList.Add(newUserData);
						return Observable.Return(ApproveFriendStatus.SUCCESS);
					});
			}
		}

		//フレンド申請を拒否するファンクション
		public void DenyFriend( int userID ){
		}


	
		//検索をかけた結果追加してくれたフレンドリストを返す
		public IObservable<List<OtherUserData>> SearchFriend( string userID ){
			// An empty list is returned whatever the ID.
			return Observable.Return( new List<OtherUserData>() );
		}

	}
}
