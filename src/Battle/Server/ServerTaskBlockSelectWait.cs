/*
 * Decides how the defending player answers an attack and hands the result to
 * ServerTaskAbilityPreDuel. Entry builds m_BlockList from the defender's field in priority order:
 * the unit in the static SelectUnit, then units with the ForceBlock effect, then ordinary eligible
 * blockers. Offline, when m_PlayerId is the local player, the blocker comes from the replay log or
 * the CPU and the duel is queued at once; other cases send a selection action or force the first
 * forced blocker. Exec waits for the chosen target list in OtherInfo, and Leave turns
 * m_BlockUnitId into a blocker handle and queues the duel task.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Managers;
using Battle;
using Battle.Dbg;
using Battle.Server.Ability;
using General;
using UnityEngine;

namespace Battle.Server
{
	public class ServerTaskBlockSelectWait : ServerTaskBase
	{
		// AttackUnit
		private CardHandle m_AttackUnitHandle;

		// サーバー内付帯情報
		private ServerOtherInfo m_OtherInfo = null;

		// ブロック対象リスト
		private List<int> m_BlockList = new List<int>();

		// 最後に次の処理へ回したタスク
		private ServerTaskBase m_LastTask = null;

		// 実際にブロックしたユニット
		private int m_BlockUnitId;

		// 指定ブロック(Effect:ForceBlock)
		private bool m_IsforceBLock = false;

		//Observerに選択ユニットの情報を渡すもの SjmServerTaskUtil
		public static ServerUnitInfo SelectUnit = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="player">PlayerId</param>
		/// <param name="attackUnitHandle">アタックユニットID</param>
		public ServerTaskBlockSelectWait(int player, CardHandle attackUnitHandle)
		{
			// m_PlayerId is the attacking player; the blocking player is always derived from it as
			// the opponent.
			m_PlayerId = player;
			m_AttackUnitHandle = attackUnitHandle;

			m_BlockList.Clear();
		}

		/// <summary>
		/// entry
		/// </summary>
		/// <returns>戻り値</returns>
		override protected bool Entry()
		{
			m_OtherInfo = BattleServer.Instance.BattleInfo.OtherInfo;
			// -1 means no blocker chosen yet; Leave relies on this sentinel to decide whether a
			// block action is sent.
			m_BlockUnitId = -1;

			int blockPlayer = BattleServer.Instance.BattleInfo.GetOpponentPlayerId(m_PlayerId);
			ServerPlayerInfo playerInfo = BattleServer.Instance.BattleInfo.PlayerInfo(blockPlayer);

			// A defender that cannot block at all goes straight to Leave, where m_BlockUnitId is
			// still -1, so the duel is queued with CardHandle.None as the blocker.
			if (playerInfo.FieldInfo.IsUnitCanBlock() == false)
			{
				TaskStateChange(TaskState.Leave);
				return true;
			}

			BattleDebug.Instance.AddLog("ブロック選択:Player " + blockPlayer);

			ServerPlayerInfo executePlayerInfo = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
			ServerPlayerInfo otherPlayerInfo = BattleServer.Instance.BattleInfo.GetRivalPlayer(m_PlayerId);
			ServerUnitInfo atkUnit = executePlayerInfo.FieldInfo.GetUnit(m_AttackUnitHandle);
			// If the attacker has left the field or died, or either side is at 0 LP, the block
			// step is dropped and a ServerTaskUnitBattle with no units is queued behind this task
			// instead of a duel.
			if ((atkUnit == null) || atkUnit.IsDead || (executePlayerInfo.Lp == 0) || (otherPlayerInfo.Lp == 0))
			{
				TaskStateChange(TaskState.End);

				// 数値表示中にLPが減っていたら中止
				ServerTaskBase next = new ServerTaskUnitBattle(m_PlayerId, CardHandle.None, CardHandle.None);
				BattleServer.Instance.TaskManager.AddTaskInterruptBehind(this, next);
				return true;
			}

			m_IsforceBLock = false;

			// SelectUnit is static and shared by all instances. It is taken only when its BP is
			// positive, and it is cleared once used. With a BP of 0 or less it stays set and the
			// ForceBlock scan runs instead.
			if (SelectUnit != null && SelectUnit.GetBp(true) > 0)
			{
				m_BlockList.Add(SelectUnit.Index);
				m_IsforceBLock = true;
				SelectUnit = null;
			}
			else
			{
				// 指定ブロック
				foreach (ServerUnitInfo unit in playerInfo.FieldInfo.UnitList)
				{
					if (unit != null)
					{
						if ((unit.IsBlock == true) && (unit.Activate == true) && (unit.IsDead == false))
						{
							if (unit.FindSpEffect(ServerUnitLabelDefine.SpEffectLabel.ForceBlock) != null)
							{
								// atkUnit is non-null here because of the early exit above;
								// IsTargetBlock filters out defenders this attacker cannot be
								// blocked by.
								if (atkUnit.IsTargetBlock(unit) == true)
								{
									// 登録
									m_BlockList.Add(unit.Index);
									m_IsforceBLock = true;
								}
							}
						}
					}
				}
			}

			// Ordinary blockers are gathered only when no forced blocker was found, so a forced
			// list is never mixed with normal candidates.
			if (m_BlockList.Count == 0)
			{
				// 通常ブロック
				foreach (ServerUnitInfo unit in playerInfo.FieldInfo.UnitList)
				{
					if (unit != null)
					{
						if ((unit.IsBlock == true) && (unit.Activate == true) && (unit.IsDead == false))
						{
							if ((unit.IsAbilityBlock() == true) && (unit.IsAttackTarget() == true))
							{
								if (atkUnit.IsTargetBlock(unit) == true)
								{
									// 登録
									m_BlockList.Add(unit.Index);
								}
							}
						}
					}
				}
			}

			// m_LastTask is the tail of the chain this task builds, so later duel tasks are queued
			// behind it in order.
			m_LastTask = this;

			//--------------------------
			// インターセプトなし
			//--------------------------
			ServerTaskBase next2 = null;
			// Offline play: the local player's blocker is decided right here, and the opponent's
			// choice is sent out as a selection action.
			if (Alralin.Modules.Managers.GameManager.Instance.MageNetwork == false)
			{
				if (m_PlayerId == BattleServer.Instance.BattleInfo.MyPlayer.Index)
				{
					int block = -1;
					CardHandle blkHandle = CardHandle.None;

					// replay
					if (SingletonMonoBehaviour<GameDataManager>.Instance.BattleData.BattlePlayerMode == BattleData.eBattlePlayerMode.REPLAY)
					{
						if (m_BlockList.Count > 0)
						{
							// In replay mode the recorded block is read only when a candidate
							// exists; with an empty list block stays -1 and no block happens.
							block = CheckReplay(blockPlayer);
						}
					}
					else
					{
						// CPUサーバー
						BattleServer.Instance.CPUManager.InitBlock();

						// A forced block takes m_BlockList[0] without asking the CPU. For example,
						// with forced candidates {4, 7}, unit 4 blocks. Otherwise CPUManager.Block
						// picks from the list, after InitBlock resets it.
						block = (m_IsforceBLock == true) ? m_BlockList[0] : BattleServer.Instance.CPUManager.Block(m_BlockList, atkUnit);

						BattleDebug.Instance.AddCommand(CommandDefine.ECommand.UnitBlock, blockPlayer, 5, new int[] { block });
					}

					// block == -1 means no block. The before and after watchpoints and the block
					// action are skipped, but the duel is still queued with CardHandle.None.
					if (block != -1)
					{
						// ブロック前監視ポイント
						BattleServer.Instance.BattleManager.OnUnitBlockBefore(BattleServer.Instance.BattleInfo.Counter.UnitBlockBefore++);

						// The counters are post-incremented, so each watchpoint receives the
						// current count and the next call sees it plus one.
						BattleDebug.Instance.AddLog("ブロック選択:Player " + blockPlayer + " / unit " + block);

						// ブロックしたアクションを鯖に積む
						BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoUnitBlock(m_PlayerId, atkUnit.Index, block));

						// サーバー内へのブロック処理
						BattleServer.Instance.BattleManager.OnUnitBlockAfter(BattleServer.Instance.BattleInfo.Counter.UnitBlockAfter++);

						// The blocker index is turned back into a card handle, because the duel
						// task works with handles.
						ServerUnitInfo block_unit = otherPlayerInfo.FieldInfo.GetUnit(block);
						blkHandle = (block_unit != null) ? block_unit.CardHandle : CardHandle.None;
					}

					// 戦闘を進める
					ServerTaskBase next = new ServerTaskAbilityPreDuel(m_PlayerId, m_AttackUnitHandle, blkHandle);
					BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, next);
					m_LastTask = next;

					TaskStateChange(TaskState.End);
				}
				else
				{
					// 相手が使う場合
					if (playerInfo.Turn == BattleServer.Instance.BattleInfo.MyPlayer.Turn)
					{
						// The selection action carries every candidate, and the choice arrives
						// later through OtherInfo, which Exec polls.
						if (m_BlockList.Count > 0)
						{
							// ブロック前監視ポイント
							BattleServer.Instance.BattleManager.OnUnitBlockBefore(BattleServer.Instance.BattleInfo.Counter.UnitBlockBefore++);

							// ブロックしたアクションを鯖に積む
							BattleServer.Instance.ActionManagerServer.AddAction(CreateAction(blockPlayer, atkUnit.Index, m_BlockList));
						}
						else
						{
							// With no candidates there is nothing to ask, so Leave queues the duel
							// without a blocker.
							TaskStateChange(TaskState.Leave);
						}
					}
				}
			}
			//--------------------------
			// インターセプトあり
			//--------------------------
			else
			{
				// Network play: an unforced block needs the defender's choice.
				if (m_IsforceBLock == false)
				{
					if (m_BlockList.Count > 0)
					{
						// When the defender is the local side, the selection action goes out now.
						// Otherwise only a SelectBlock connection check is started for the remote
						// player while Exec waits.
						if (playerInfo.Turn == BattleServer.Instance.BattleInfo.MyPlayer.Turn)
						{
							// ブロック前監視ポイント
							BattleServer.Instance.BattleManager.OnUnitBlockBefore(BattleServer.Instance.BattleInfo.Counter.UnitBlockBefore++);

							// ブロックしたアクションを鯖に積む
							BattleServer.Instance.ActionManagerServer.AddAction(CreateAction(blockPlayer, atkUnit.Index, m_BlockList));
						}
						else
						{
							BattleServer.Instance.Listener.RivalConnectionCheck(blockPlayer, ConnectionCheck.RivalConnection.EType.SelectBlock, 10.0f);
						}
					}
					else
					{
						// No candidates: skip to Leave with m_BlockUnitId -1.
						TaskStateChange(TaskState.Leave);
					}
				}
				else
				{
					// ブロックしたアクションを鯖に積む
					BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoUnitBlock(m_PlayerId, atkUnit.Index, m_BlockList[0]));

					// A forced block in network play always uses the first candidate, and the duel
					// is queued immediately.
					ServerUnitInfo otherUnit = otherPlayerInfo.FieldInfo.GetUnit(m_BlockList[0]);
					CardHandle blkHandle = (otherUnit != null) ? otherUnit.CardHandle : CardHandle.None;

					// 戦闘を進める
					next2 = new ServerTaskAbilityPreDuel(m_PlayerId, m_AttackUnitHandle, blkHandle);
					BattleServer.Instance.TaskManager.AddTaskInterruptBehind(m_LastTask, next2);
					m_LastTask = next2;

					TaskStateChange(TaskState.End);
				}
			}
			return true;
		}

		/// <summary>
		/// exec
		/// </summary>
		/// <returns>戻り値</returns>
		override protected bool Exec()
		{
			// Stays in Exec until OtherInfo reports a target list. Then it fires the after-block
			// watchpoint, acknowledges the defender's response, and takes the first id of the
			// dequeued list as the blocker.
			if (m_OtherInfo.IsTargetList == true)
			{
				// ブロック後監視ポイント
				BattleServer.Instance.BattleManager.OnUnitBlockAfter(BattleServer.Instance.BattleInfo.Counter.UnitBlockAfter++);

				// Response
				BattleServer.Instance.Listener.ReceiveResponse(BattleServer.Instance.BattleInfo.GetOpponentPlayerId(m_PlayerId));

				// Idを抜き出し
				List<int> tmpList = BattleServer.Instance.BattleInfo.OtherInfo.DequeueTargetList;
				m_BlockUnitId = tmpList[0];

				return true;
			}

			// No list yet, so the task keeps waiting.
			return false;
		}

		/// <summary>
		/// leave
		/// </summary>
		/// <returns>戻り値</returns>
		protected override bool Leave()
		{
			ServerPlayerInfo myInfo = BattleServer.Instance.BattleInfo.PlayerInfo(m_PlayerId);
			ServerPlayerInfo rpInfo = BattleServer.Instance.BattleInfo.GetRivalPlayer(m_PlayerId);

			ServerUnitInfo atk_unit = myInfo.FieldInfo.GetUnit(m_AttackUnitHandle);
			// The attacker may have left the field by now; its index is then -1 in the block
			// action.
			int atkIndex = (atk_unit != null) ? atk_unit.Index : -1;

			// A block action is sent when a blocker was chosen, or when a forced block was set up
			// even if no choice came back.
			if ((m_BlockUnitId != -1) || (m_IsforceBLock == true))
			{
				if (m_BlockUnitId == -1)
				{
					// No choice arrived for a forced block, so BattleRandom picks an entry of
					// m_BlockList by index. For example, with candidates {2, 6}, Next(2) selects
					// one of the two.
					m_BlockUnitId = m_BlockList[SingletonMonoBehaviour<BattleRandom>.Instance.Next(m_BlockList.Count)];
				}

				// ブロックしたアクションを鯖に積む
				BattleServer.Instance.ActionManagerServer.AddAction(new ActionInfoUnitBlock(m_PlayerId, atkIndex, m_BlockUnitId));
				BattleDebug.Instance.AddLog("ブロック選択:Player " + BattleServer.Instance.BattleInfo.GetOpponentPlayerId(m_PlayerId) + " / unit " + m_BlockUnitId);
			}

			// When m_BlockUnitId is still -1, GetUnit is asked for -1 and the handle falls back to
			// CardHandle.None when no unit is found.
			ServerUnitInfo block_unit = rpInfo.FieldInfo.GetUnit(m_BlockUnitId);
			CardHandle block_handle = (block_unit != null) ? block_unit.CardHandle : CardHandle.None;

			// 戦闘を進める
			ServerTaskBase task = new ServerTaskAbilityPreDuel(m_PlayerId, m_AttackUnitHandle, block_handle);
			BattleServer.Instance.TaskManager.AddTaskInterruptBehind(this, task);

			return true;
		}

		/// <summary>
		/// Packs the defender, the attacker index, every candidate and the forced flag into one
		/// selection action for the client.
		/// </summary>
		private BaseActionInfo CreateAction(int blockPlayer, int attackUnit, List<int> blockList)
		{
			BaseActionInfo ret = new ActionInfoSelectBlock(blockPlayer, attackUnit, blockList, m_IsforceBLock);
			return ret;
		}

		// replay

		private int CheckReplay(int playerId)
		{
			// The cast assumes the active controller is the replay one; CheckReplay is called only
			// in REPLAY mode.
			OperationControllerReplay controller = (OperationControllerReplay)OperationControllerBase.Instance;
			BattleLogData.LogDataCommands.LogDataCommand cmd = controller.GetCommnad(Replay.CommandData.Timing.Block, playerId);
			if (cmd != null)
			{
				// The recorded block command stores the chosen unit index as its first parameter.
				return cmd.Parameters[0];
			}
			else
			{
				// A missing block record is handed to the controller's DisConnectionCommand, and
				// -1 is returned, so no block happens.
				controller.DisConnectionCommand();
			}
			return -1;
		}
	}
}
