/*
 * Turns a MoveEffectInfo into effect objects on the field. CreateSpEffects stores the acting
 * player, the acting unit and the targets in fields. It then has SetTargets turn Start and Target
 * into world positions, and loads the prefab of each stage that exists. Finally it creates one
 * controller object per start/goal pair and gives it the two positions plus its own stage
 * instances. SetTargets relies on those fields, so they must be set before it runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UniRx;
using UnityEngine.Events;

namespace Battle { 

	public class MoveEffectManager : MonoBehaviour {
		/// <summary>
		/// 行動したユーザー
		/// </summary>
		private int m_PlayerIndex;

		/// <summary>
		/// 行動したユニット
		/// </summary>
		private int m_UnitIndex;

		/// <summary>
		/// ターゲットになってるユニット
		/// </summary>
		private List<Server.ServerUnitInfo> m_TargetList = new List<Server.ServerUnitInfo>();

		/// <summary>
		/// エフェクトを作成する
		/// </summary>
		/// <param name="info"></param>
		/// <param name="playerIndex"></param>
		/// <param name="targetList"></param>
		/// <returns></returns>
		public IEnumerator CreateSpEffects( MoveEffectDefine.MoveEffectInfo info, int playerIndex, int unitIndex, List<Server.ServerUnitInfo> targetList, AbilityInfo ability, Unit invokeUnit, UnityAction<List<GameObject>> callBack ) {
			// Both SetTargets calls run before the first yield, so a later overlapping call on
			// this manager cannot alter positions already computed.
			m_PlayerIndex = playerIndex;
			m_UnitIndex = unitIndex;
			m_TargetList.Clear();
			m_TargetList.AddRange( targetList );

			GameObject ctrlPrefab = ResourceManager<BattleResource.ERes, GameObject>.Get( BattleResource.ERes.Effect_MoveEffectCtrl );

			List<GameObject> createEffects = new List<GameObject>();


			//始点と終点の座標リスト
			List<Vector3>	startPositions	= new List<Vector3>();
			List<Vector3>	targetPositions = new List<Vector3>();

			//始点を生成
			SetTargets( startPositions, info.Start );
			SetTargets( targetPositions, info.Target );

			Dictionary<MoveEffectDefine.Timing, GameObject> objList = new Dictionary<MoveEffectDefine.Timing, GameObject>();
			// Stages load one at a time, each yield waiting for its load to finish. A stage whose
			// IsExist is false keeps a null entry and gets no instance later.
			for (MoveEffectDefine.Timing i = MoveEffectDefine.Timing.Start; i < MoveEffectDefine.Timing.Num; i++) {
				objList.Add( i, null );
				if (info.TimingData[i].IsExist()) {
					//プレハブを取得
					yield return ResourceManager<SpecialEffectResource.ERes, GameObject>.GetLoad( info.TimingData[i].Effect ).StartAsCoroutine( ( GameObject res ) => {
						objList[i] = res;
					} );
				}
			}

			Transform root = BattleObjects.Get<Transform>( EObject.Field );

			//始点と終点の数が異なる場合の補完
			int len = ( startPositions.Count == 0 || targetPositions.Count == 0 ) ? 0 : Mathf.Max( startPositions.Count, targetPositions.Count );
			for (int i = 0; i < len; i++) {
				//ここでプレハブを読んで生成
				var obj = GameObject.Instantiate( ctrlPrefab );

				createEffects.Add( obj );
				var trans = obj.transform;
				// Controller objects go under the Field transform. The stage instances below are
				// not parented here; they are passed to Setup instead.
				trans.SetParent( root );

				var ctrl = obj.GetComponent<MoveEffectController>();

				//始点と終点の数が異なる場合の補完
				int si = Mathf.Min( i, startPositions.Count - 1 );
				int ei = Mathf.Min( i, targetPositions.Count - 1 );

				//Object側でまとめるため他の方法なし
				var startEffect = objList[MoveEffectDefine.Timing.Start] == null ? null : GameObject.Instantiate( objList[MoveEffectDefine.Timing.Start] ) as GameObject;
				var moveEffect	= objList[MoveEffectDefine.Timing.Base] == null	? null : GameObject.Instantiate( objList[MoveEffectDefine.Timing.Base] ) as GameObject;
				var hitEffect	= objList[MoveEffectDefine.Timing.Hit] == null	? null : GameObject.Instantiate( objList[MoveEffectDefine.Timing.Hit] ) as GameObject;
				ctrl.Setup( startPositions[si], targetPositions[ei], info, startEffect, moveEffect, hitEffect, ability, invokeUnit );
			}

			// The callback receives only the controller objects, and only after every Setup call.
			if (callBack != null) {
				callBack.Invoke(createEffects);
			}

			yield break;
		}


		/// <summary>
		/// 指定したターゲットの情報をセットする
		/// </summary>
		/// <param name="list"></param>
		/// <param name="target"></param>
		private void SetTargets( List<Vector3> list, MoveEffectDefine.PosTarget target ) {
			// True when the acting player is the local player. Self, SelfPlayer, OpponentPlayer
			// and AllUnitNotSelf use it to choose a side.
			bool isSelf = SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.Index == m_PlayerIndex;

			switch ( target ) {
				case MoveEffectDefine.PosTarget.Self:
					var player = SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer( isSelf );
					var unit = player.Field.GetUnitControllerFromIndex( m_UnitIndex );
					// Every position this method adds is offset by Vector3.back, one unit along
					// negative z. Positions are appended, so the caller passes a fresh list.
					list.Add( unit.gameObject.transform.position + Vector3.back );
                    break;
				case MoveEffectDefine.PosTarget.TargetUnit:
					int targetLen = m_TargetList.Count;
					if (targetLen > 0) {
						//対象ごとに位置を追加
						for (int i = 0; i < targetLen; i++) {
							Unit unit_ = null;
							var targetData = m_TargetList[i];
							// A target's side comes from comparing its Turn with the local user's
							// turn, not from a player index.
							bool isSelf_ = SingletonMonoBehaviour<BattleContext>.Instance.UserDataSelf.Param.turn == targetData.Turn;
							unit_ = SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer( isSelf_ ).Field.GetUnitControllerFromIndex( targetData.Index );
							list.Add( unit_.gameObject.transform.position + Vector3.back );
						}
                    }
				break;
				// SelfPlayer is the acting player's icon: the Self icon when the local player
				// acted, otherwise the Opponent icon. OpponentPlayer below is the mirror case.
				case MoveEffectDefine.PosTarget.SelfPlayer:
					//フィールド上の自分アイコンを狙う.
					if (isSelf) {
						list.Add( BattleObjects.Get( EObject.CharacterIconSelf ).transform.position + Vector3.back );
                    }
					else {
						list.Add( BattleObjects.Get( EObject.CharacterIconOpponent ).transform.position + Vector3.back );
					}
				break;
				case MoveEffectDefine.PosTarget.OpponentPlayer:
					//フィールド上の相手アイコンを狙う.
					if (isSelf) {
						list.Add( BattleObjects.Get( EObject.CharacterIconOpponent ).transform.position + Vector3.back );
					}
					else {
						list.Add( BattleObjects.Get( EObject.CharacterIconSelf ).transform.position + Vector3.back );
					}
				break;
				case MoveEffectDefine.PosTarget.AllUnit:
					// The local player's units come first, then the opponent's, each in index
					// order up to UnitCount.
					var field = SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer( true ).Field;
					for ( var i = 0; i < field.UnitCount; ++i ) {
						list.Add( field.Units[i].gameObject.transform.position + Vector3.back );
					}
					field = SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer( false ).Field;
					for (var i = 0; i < field.UnitCount; ++i) {
						list.Add( field.Units[i].gameObject.transform.position + Vector3.back );
					}
				break;
				case MoveEffectDefine.PosTarget.AllUnitNotSelf:
				    var player_ = SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer(isSelf);
				    var selfUnit = player_.Field.GetUnitControllerFromIndex(m_UnitIndex);
				    var field_ = SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer(true).Field;
				    for (var i = 0; i < field_.UnitCount; ++i)
				    {
				        // The acting unit is skipped by reference comparison, whichever side it is
				        // on.
				        if (field_.Units[i] != selfUnit)
				            list.Add(field_.Units[i].gameObject.transform.position + Vector3.back);
				    }
				    field_ = SingletonMonoBehaviour<BattleContext>.Instance.GetPlayer(false).Field;
				    for (var i = 0; i < field_.UnitCount; ++i)
				    {
				        if (field_.Units[i] != selfUnit)
				            list.Add(field_.Units[i].gameObject.transform.position + Vector3.back);
				    }
				    break;
                default:
					// Reached only for a value outside the declared PosTarget members, since each
					// member has its own case. The list is left unchanged.
					Debug.Log( "SRムービー対象未実装" );
					break;
            }
            
		}
    }
}
