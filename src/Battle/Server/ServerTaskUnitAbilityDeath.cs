/*
 * Takes units off the field after they die, bounce or break, and reports each change as an action.
 * The unit list either comes from the caller or, with the two-id constructor, is read from both
 * fields' dead units at construction time. Exec sorts each unit by IsDead, then IsBounce, then
 * IsBreak, and by whether its Turn matches MyPlayer's. A unit is kept only if it is still on that
 * side's field. Exec cancels the pending attack when the attacker is in the list, then applies
 * death, bounce and break handling. Finally it sends a player update and has the ability manager
 * queue dead-unit ability checks behind this task.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Battle.Dbg;

namespace Battle.Server{
	/// <summary>
	/// m_PlayerId, set by either constructor, picks the attacking player for the battle cancel and
	/// the turn passed to the dead-unit ability check.
	/// </summary>
	public class ServerTaskUnitAbilityDeath : ServerTaskBase
	{
		//-------------------
		// private field
		//-------------------
		//死亡ユニットリスト
		private List<ServerUnitInfo> m_UnitList = new List<ServerUnitInfo>();
		//-------------------
		// property
		//-------------------		

		//-------------------
		// public method
		//-------------------
		/// <summary>コンストラクタ</summary>
		//破壊中リストを指定
		public ServerTaskUnitAbilityDeath(int sendPlayer, List<ServerUnitInfo> unitList):base()
		{
			this.m_PlayerId = sendPlayer;

			//引数のリスト情報をコピー
			this.m_UnitList.AddRange(unitList);
		}

		public ServerTaskUnitAbilityDeath(int selfPlayer, int oppoPlayer)
		{
			this.m_PlayerId = selfPlayer;

			// MyPlayer's dead units are collected first, then OpponentPlayer's.
			ServerPlayerInfo myPlayer = BattleServer.Instance.BattleInfo.MyPlayer;
			ServerPlayerInfo oppoPlayer2  = BattleServer.Instance.BattleInfo.OpponentPlayer;

			List<ServerUnitInfo> myDeadUnits = myPlayer.FieldInfo.GetDeadUnits();
			List<ServerUnitInfo> oppoDeadUnits = oppoPlayer2.FieldInfo.GetDeadUnits();

			foreach(ServerUnitInfo myInfo in myDeadUnits){
				m_UnitList.Add(myInfo);
			}
			foreach(ServerUnitInfo oppoInfo in oppoDeadUnits){
				m_UnitList.Add(oppoInfo);
			}
		}
		//-------------------
		// private method
		//-------------------		

		//-------------------
		// protected method
		//-------------------
		/// <summary>開始処理</summary>
		protected override bool Entry()
		{
			// An empty list switches the state to Leave while still returning true.
			if(this.m_UnitList.Count == 0)
			{
				this.TaskStateChange(TaskState.Leave);
			}

			return true;
		}

		/// <summary>実行処理</summary>
		protected override bool Exec()
		{
			// A unit's side is decided by comparing its Turn with MyPlayer's Turn, not by
			// m_PlayerId.
			ServerPlayerInfo myPlayer = BattleServer.Instance.BattleInfo.MyPlayer;
			ServerPlayerInfo oppoPlayer = BattleServer.Instance.BattleInfo.OpponentPlayer;

			// Six buckets: death, bounce and break, each split into a MyPlayer side and an
			// OpponentPlayer side.
			List<ServerUnitInfo> myDeadUnits = new List<ServerUnitInfo>();
			List<ServerUnitInfo> oppoDeadUnits = new List<ServerUnitInfo>();
			List<ServerUnitInfo> myBounceUnits = new List<ServerUnitInfo>();
			List<ServerUnitInfo> oppoBounceUnits = new List<ServerUnitInfo>();
			List<ServerUnitInfo> myBreakUnits = new List<ServerUnitInfo> ();
			List<ServerUnitInfo> oppoBreakUnits = new List<ServerUnitInfo> ();

			//今のターン名
			Turn nowTurn = BattleServer.Instance.BattleInfo.MyPlayer.Turn;
			//死亡ユニットをそれぞれのプレイヤーごとに分ける
			//※MyPlayer情報を元に仕分けている
			foreach(ServerUnitInfo unitData in this.m_UnitList){
				//破壊カテゴリの死亡かどうか
				if(unitData.IsDead == true){
					//対象は自分側か
					//死亡ターンフラグを見て味方か敵か判定
					if(unitData.Turn == nowTurn){
						//念のためにMyPlayer側のデータ内に死亡ユニットが存在するかサーチし見つかったら死亡リストに引用。
						if(myPlayer.FieldInfo.GetUnitIndex(unitData.CardHandle) != -1){
							// A unit whose handle is not found on its side's field (GetUnitIndex
							// returns -1) is dropped, so it gets no field change or action.
							myDeadUnits.Add(unitData);
						}
					}else{
						//対象は相手側か
						//対象がOppoPlayer側に存在するならOppoDeadデータに引用
						if(oppoPlayer.FieldInfo.GetUnitIndex(unitData.CardHandle) != -1){
							oppoDeadUnits.Add(unitData);
						}
					}
				}else if(unitData.IsBounce){
					//こっちはバウンスするりすと
					//対象は自分側か
					//死亡ターンフラグを見て味方か敵か判定
					if(unitData.Turn == nowTurn){
						//念のためにMyPlayer側のデータ内に死亡ユニットが存在するかサーチし見つかったら死亡リストに引用。
						if(myPlayer.FieldInfo.GetUnitIndex(unitData.CardHandle) != -1){
							// Reached only when IsDead is false, so a unit that is both dead and
							// bounced is handled as dead only.
							myBounceUnits.Add(unitData);
						}
					}else{
						//対象は相手側か
						//対象がOppoPlayer側に存在するならOppoDeadデータに引用
						if(oppoPlayer.FieldInfo.GetUnitIndex(unitData.CardHandle) != -1){
							oppoBounceUnits.Add(unitData);
						}
					}
				}else if(unitData.IsBreak){
					//こっちは破壊状態にするユニットリスト
					//対象は自分側か
					//死亡ターンフラグを見て味方か敵か判定
					if(unitData.Turn == nowTurn){
						//念のためにMyPlayer側のデータ内に死亡ユニットが存在するかサーチし見つかったら死亡リストに引用。
						if(myPlayer.FieldInfo.GetUnitIndex(unitData.CardHandle) != -1){
							// Break is the last option. A unit with none of the three flags is
							// ignored here, but it still counts in the attacker check below.
							myBreakUnits.Add(unitData);
						}
					}else{
						//対象は相手側か
						//対象がOppoPlayer側に存在するならOppoDeadデータに引用
						if(oppoPlayer.FieldInfo.GetUnitIndex(unitData.CardHandle) != -1){
							oppoBreakUnits.Add(unitData);
						}
					}
				}
			}

            // If the current attacker is in m_UnitList, matched on Turn and Index whatever its
            // flags or field presence, a battle cancel is recorded with -1 for both indices. The
            // attacker flag is then cleared.
            ServerUnitInfo attacker = BattleServer.Instance.AbilityManager.AttackUnitInfo;
            if (attacker != null)
            {
                ServerPlayerInfo atkPlayer = BattleServer.Instance.BattleInfo.PlayerInfo(this.m_PlayerId);
                ServerPlayerInfo rivalAtkPlayer = BattleServer.Instance.BattleInfo.GetRivalPlayer(m_PlayerId);
                bool attackerDeadFlag = false;
                foreach (ServerUnitInfo unitData in this.m_UnitList)
                {
                    if (attacker.Turn == unitData.Turn && attacker.Index == unitData.Index)
                    {
                        attackerDeadFlag = true;
                        break;
                    }
                }

                if(attackerDeadFlag){
                    BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoUnitBattleCancel(this.m_PlayerId, -1, -1, atkPlayer, rivalAtkPlayer));
                    BattleServer.Instance.AbilityManager.SetAttacker(false);
                }
            }

			// Actions are recorded in this order: the break action for deaths, the bounce action,
			// the break action for breaks, then the player update below.
			this.ActionDead(myDeadUnits, oppoDeadUnits);
			this.ActionBounce(myBounceUnits, oppoBounceUnits);
			this.ActionBreak(myBreakUnits, oppoBreakUnits);

			//リザルト情報とアクション情報を積む
			BattleServer.Instance.ActionManagerServer.AddAction(
				new ActionInfoPlayerUpdate(
					BattleServer.Instance.BattleInfo.MyPlayer,
					BattleServer.Instance.BattleInfo.OpponentPlayer
				)
			);
			
			//死亡状態にしたユニットのキーワード能力をチェックする
			//死亡リストから対象ユニットのキーワード能力をチェックをするタスクを積む(死亡したプレイヤーターン情報を戻す
			
			BattleServer.Instance.AbilityManager.AddCheckAbilityDeadUnitsTask(BattleServer.Instance.BattleInfo.PlayerInfo(this.m_PlayerId).Turn, this);
			
			return true;
		}

		/// <summary>終了処理</summary>
		protected override bool Leave()
		{
			return true;
		}

		
		/// <summary>ブレイクアクション情報作成</summary>
		private ActionInfoUnitBreak CreateBreakAction(List<ServerUnitInfo> selfList, List<ServerUnitInfo> opponentList)
		{
			// Shared by death and break handling. Only unit indices are sent, one list per side,
			// together with both cemeteries in MyPlayer then OpponentPlayer order.
			List<int> selfUnitList = selfList.Select(unit => unit.Index).ToList();
			
			List<int> opponentUnitList = opponentList.Select(unit => unit.Index).ToList();
			
			return new ActionInfoUnitBreak(selfUnitList, opponentUnitList, BattleServer.Instance.BattleInfo.MyPlayer.CemeteryInfo, BattleServer.Instance.BattleInfo.OpponentPlayer.CemeteryInfo);
		}
		
		
		/// <summary>バウンスアクション情報作成</summary>
		private ActionInfoUnitBounce CreateBounceAction(List<ServerUnitInfo> selfList, List<ServerUnitInfo> opponentList)
		{
			List<int> selfUnitList = selfList.Select(unit => unit.Index).ToList();
			
			List<int> opponentUnitList = opponentList.Select(unit => unit.Index).ToList();
			
			// Unlike the break action, the bounce action takes both whole player infos.
			return new ActionInfoUnitBounce(selfUnitList, opponentUnitList, BattleServer.Instance.BattleInfo.MyPlayer, BattleServer.Instance.BattleInfo.OpponentPlayer);
		}
		
		//死亡したユニットの管理リストから降ろす
		//※情報は自分のプレイヤー情報をもとに動かす
		//自分ターン側のユニットと相手ターン側のユニットに分けてDeadリストを渡している
		private void ActionDead(List<ServerUnitInfo> selfUnitList, List<ServerUnitInfo> oppoUnitList)
		{
			//死亡が一枚もないなら外に出る
			if (selfUnitList.Count == 0 && oppoUnitList.Count == 0)
			{
				return;
			}
			//アクション情報:ユニット破壊を積む
			BattleServer.Instance.ActionManagerServer.AddAction(CreateBreakAction(selfUnitList, oppoUnitList));
			
			// The break action above was created before any unit was removed; ActionBreak builds
			// its action only after UnitBreak has run.
			ServerPlayerInfo myPlayer = BattleServer.Instance.BattleInfo.MyPlayer;
			ServerPlayerInfo oppoPlayer = BattleServer.Instance.BattleInfo.OpponentPlayer;
			
			//情報のプレイヤー位置で変数を分けている
			foreach (ServerUnitInfo selfUnit in selfUnitList)
			{
				//ユニットの管理リストから除外
				myPlayer.FieldInfo.RemoveDeadUnit(selfUnit);
				//死亡したカードを墓地に送る。ブロックしない限り。
				if (!selfUnit.BlockCemetary) {
					// A card with BlockCemetary set leaves the field but is not added to the
					// cemetery. It is still taken off the dead-task list below.
					myPlayer.CemeteryAddCard(selfUnit.CardInfo);
				}
				//破壊中リストから外し、
				BattleServer.Instance.AbilityManager.RemoveAbilityDeadTaskUnit (selfUnit);
			}
			
			// Mirrors the MyPlayer loop for the opponent's field and cemetery.
			foreach (ServerUnitInfo oppoUnit in oppoUnitList) 
			{
				//ユニットの管理リストから除外
				oppoPlayer.FieldInfo.RemoveDeadUnit(oppoUnit);
				//死亡したカードを墓地に送る。ブロックしない限り。
				if (!oppoUnit.BlockCemetary) {
					oppoPlayer.CemeteryAddCard(oppoUnit.CardInfo);
				}
				//破壊中リストから外し、
				BattleServer.Instance.AbilityManager.RemoveAbilityDeadTaskUnit (oppoUnit);
			}

			
		}

		//選択したユニット達をバウンスして手札に戻す
		//管理リストから外して手札に戻りた
		//情報のプレイヤー位置で変数を分けている
		private void ActionBounce(List<ServerUnitInfo> selfUnitList, List<ServerUnitInfo> oppoUnitList)
		{
			ServerPlayerInfo myPlayer = BattleServer.Instance.BattleInfo.MyPlayer;
			ServerPlayerInfo oppoPlayer = BattleServer.Instance.BattleInfo.OpponentPlayer;

			List<ServerCardInfo> selfCardList = new List<ServerCardInfo>();
			List<ServerCardInfo> oppoCardList = new List<ServerCardInfo>();

			//死亡が一枚もないなら外に出る
			if (selfUnitList.Count == 0 && oppoUnitList.Count == 0)
			{
				return;
			}

			// Units are extracted by Index. Their cards are collected first and only added to
			// hands after the bounce action is recorded.
			foreach (ServerUnitInfo unit in selfUnitList)
			{
				//ユニットの管理リストから除外
				myPlayer.FieldInfo.ExtractUnit(unit.Index);
				//バウンスしたカードを手札に送る
				selfCardList.Add(unit.CardInfo);

			}
			
			foreach (ServerUnitInfo unit in oppoUnitList)
			{
				//ユニットの管理リストから除外
				oppoPlayer.FieldInfo.ExtractUnit(unit.Index);
				//バウンスしたカードを手札に送る
				oppoCardList.Add(unit.CardInfo);
			}

			//アクション情報を積む：バウンスの送信
			BattleServer.Instance.ActionManagerServer.AddAction(CreateBounceAction(selfUnitList, oppoUnitList));

			//バウンスしたカードを手札に送る。
			if (selfCardList.Count  > 0)
			{
				// AddHandCard is called once per side with all that side's cards and their count,
				// and only for a side that has any.
				BattleServer.Instance.AbilityManager.AddHandCard(myPlayer, selfCardList, selfCardList.Count);
			}

			if (oppoCardList.Count > 0)
			{
				BattleServer.Instance.AbilityManager.AddHandCard(oppoPlayer, oppoCardList, oppoCardList.Count);
			}

		}

		//選択したユニット達とその隣接領域にいるユニットをブレイク状態にする
		//情報のプレイヤー位置で変数を分けている
		private void ActionBreak(List<ServerUnitInfo> selfUnitList, List<ServerUnitInfo> oppoUnitList)
		{
			ServerPlayerInfo myPlayer = BattleServer.Instance.BattleInfo.MyPlayer;
			ServerPlayerInfo oppoPlayer = BattleServer.Instance.BattleInfo.OpponentPlayer;

			//死亡が一枚もないなら外に出る
			if (selfUnitList.Count == 0 && oppoUnitList.Count == 0)
			{
				return;
			}

			foreach (ServerUnitInfo selfUnit in selfUnitList)
			{
				// UnitBreak is called with true for each unit by Index. The break action is
				// recorded only after every unit on both sides has been broken.
				myPlayer.UnitBreak(selfUnit.Index, true);
			}

			foreach (ServerUnitInfo oppoUnit in oppoUnitList)
			{
				oppoPlayer.UnitBreak(oppoUnit.Index, true);
			}
				
			//アクション情報を積む：破壊する情報を送る
			BattleServer.Instance.ActionManagerServer.AddAction(CreateBreakAction(selfUnitList, oppoUnitList));

		}
	}
}
