/*
 * Static helpers that answer friend battle requests with randomly chosen results, returned as
 * UniRx observables.
 */
using System;
using Random = UnityEngine.Random;
using UnityEngine;

using UniRx;

namespace Friend {
	public class ServerFriendManager {

		//対戦申し込みを受け取ったときのレスポンス
		public static IObservable<bool> InquiryReplay( string userID ){
			float rand = Random.Range( 0f, 1f );
			// This is true about half the time.
			return Observable.Return( rand < 0.5f );
		}

		//対戦する結果を返す。
		public enum FriendBattleState
		{
			//承認
			APPROVED,
			//拒絶
			REFUSE,
			//接続切れ
			DISCONNECTED,
		};
		//対戦申し込みを送った時のレスポンス
		public static IObservable<FriendBattleState> DemandFriendButtle( string userID ){
			float rand = Random.Range( 0f, 1f );
			// Below 0.4 the result is APPROVED, and from 0.4 to 0.7 it is REFUSE, each after a
			// delay of 0 to 10 whole seconds, since integer Random.Range excludes 11. Otherwise
			// DISCONNECTED is returned at once.
			if (rand < 0.4f) {
				var seconds = UniRx.Observable.Timer (System.TimeSpan.FromSeconds(Random.Range(0, 11)));
				return seconds.SelectMany(_ => Observable.Return(FriendBattleState.APPROVED));
			} else if (rand < 0.7f) {
				var seconds = UniRx.Observable.Timer (System.TimeSpan.FromSeconds(Random.Range(0, 11)));

				return seconds.SelectMany(_ => Observable.Return(FriendBattleState.REFUSE));
			} else {
				//相手が通信を切ってしまった時の応答はないため、自分で判定して時間内に反応がない場合に返す。
				return Observable.Return(FriendBattleState.DISCONNECTED);
			}
		}
	}
}
