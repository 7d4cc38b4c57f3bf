/*
 * Keeps the player's daily and normal missions as display records and gathers battle events into a
 * queue of progress updates for the game server. SetupMission rebuilds both mission lists from
 * user progress and static definitions. It then drops normal missions that their display type or
 * an unfinished predecessor hides. During a battle, the Add and Set methods and the per-turn
 * counters fill m_MissionUpdateDataList, keyed by requirement type plus parameter. SwitchTurn
 * folds each turn into best records, and GameSet turns those records into entries. UpdateMission
 * sends the queue and clears it only when the server call succeeds or its error is ignorable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Battle.Server;
using Alralin.Modules;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.Missions.Data;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.StaticData.Types;
using General;
using UnityEngine.Events;
using UniRx;

namespace Mission
{
	/**
	 *  @brief　ミッション管理クラス
	 *  @note   <list type="bullet">
	 *          <item>ミッションはbattleで変更がある場合を考え別クラスで管理している</item>
	 *          <item>platformの管理とは別で管理している</item>
	 *          <item>バトルの階層が深くなっているのでここからでないと取れない値がある時用</item>
	 *          </list>
	 *  @note   ミッションのセーブはUserMissionsを参考に
	 */
	public class MissionManager : SingletonMonoBehaviour<MissionManager>
	{
		#region プロパティ
		/**
		 *  @brief　デイリーミッションリスト
		 */
		public List<List<MissionParam>> MissionParamList;
		/// <summary>
		/// Both list properties index MissionParamList by the eMissionType value. They work only
		/// after Start has filled it with its two inner lists. The setters replace the inner list
		/// object itself rather than its contents.
		/// </summary>
		public List<MissionParam> DailyMissionList { get { return MissionParamList[(int)eMissionType.Daily]; } set { MissionParamList[(int)eMissionType.Daily] = value; } }//!<主にミッションシーンで使う
		public List<MissionParam> NormalMissionList { get { return MissionParamList[(int)eMissionType.Normal]; } set { MissionParamList[(int)eMissionType.Normal] = value; } }//!<主にチャレンジシーンで使う
		/**
		 *  @brief　title.cs以外でミッション情報を取得するためのメッセージリスト
		 */
		public List<MissionActisData> ActisDataList;
		/**
		 *  @brief　暫定対応ミッションのバトル画面へのメッセージ遷移用
		 */
		public int SelectMissionId { get; set; }
		#endregion
		#region メンバ変数
		/// <summary>
		/// バトルUI用のカウント
		/// </summary>
		private MissionCount m_Counter = new MissionCount();
		/// <summary>
		/// ミッション更新用情報
		/// </summary>
		private List<MissionUpdateData> m_MissionUpdateDataList = new List<MissionUpdateData>();
		/// <summary>
		/// ミッション更新用情報リスト
		/// </summary>
		public List<MissionUpdateData> MissionUpdateDataList { get { return m_MissionUpdateDataList; } }
		#endregion
		#region ミッション更新用情報
		/// <summary>
		/// ミッション更新用情報
		/// </summary>
		public class MissionUpdateData
		{
			/// <summary>
			/// m_Key is GetKey(m_Type, m_Params) and is the lookup key for the queue. m_Value is
			/// either a running sum (AddParam) or a best value (SetUnitBP, SetStoreCP,
			/// AddValueInOneTurn), depending on which method wrote it.
			/// </summary>
			public string m_Key;        /// ゲームサーバに送る情報
			public string m_Type;       /// ゲームサーバに送る情報
			public string m_Params;     /// ゲームサーバに送る情報
			public int m_Value;         /// 現在の値
		}
		#endregion
		#region UI用カウント
		/// <summary>
		/// バトルUI用のカウント
		/// </summary>
		private class MissionCount
		{
			/// <summary>
			/// PrevCategory and ContinuouslyCount track the current streak of same-category card
			/// plays across calls to AddUseCardWithCategory.
			/// </summary>
			public CardCategory PrevCategory;               /// 前回のカード種別
			public int ContinuouslyCount;                   /// 連続して遊んだ札種の同券数
			/// <summary>
			/// BestCount keeps the highest value of each per-turn counter seen in any finished
			/// turn. CurrentCount holds the turn in progress.
			/// </summary>
			public MissionTurnCount BestCount = new MissionTurnCount();     /// ターン内の最高記録
			public MissionTurnCount CurrentCount = new MissionTurnCount();  /// ターン内の現在の記録

			public MissionCount()
			{
			}

			/// <summary>
			/// リセット
			/// </summary>
			public void Reset()
			{
				// AddUseCardWithCategory returns early on Dummy, so Dummy never equals a played
				// category. The first card after a reset therefore starts a new streak.
				PrevCategory = CardCategory.Dummy;
				ContinuouslyCount = 0;

				BestCount.Reset();
				CurrentCount.Reset();
			}
		}
		/// <summary>
		/// ターン内のカウント
		/// </summary>
		private class MissionTurnCount
		{
			public int LifeDamage;          /// ターン内のダメージ
			public int DrawCount;           /// ターン内のドロー数
			public int AttackCount;         /// ターン内にできた攻撃回数

			public MissionTurnCount()
			{
			}

			/// <summary>
			/// リセット
			/// </summary>
			public void Reset()
			{
				LifeDamage = 0;
				DrawCount = 0;
				AttackCount = 0;
			}
		}
		#endregion

		#region 初期化
		/// <summary>
		/// 初期化
		/// </summary>
		private void Start()
		{
			// Start builds the two inner lists only when none were assigned beforehand. The
			// eMissionType casts used as indexes must therefore stay within these two slots.
			if (MissionParamList == null)
			{
				MissionParamList = new List<List<MissionParam>>();
				for (int i = 0; i < 2; i++)
				{
					MissionParamList.Add(new List<MissionParam>());
				}
			}
			SelectMissionId = 0;
			CreateActisData();
		}
		#endregion

		#region ミッション登録・更新

		/// <summary>
		/// ミッションの設定をします
		/// </summary>
		public void SetupMission()
		{
			// Rebuilds the daily and normal lists from scratch on each call. Records passed
			// earlier to SetMissionParam are lost.
			UserDataManager user = UserDataManager.Instance;
			StaticDataManager staticData = StaticDataManager.Instance;

			string lang = GameSettings.GetLanguage();

			List<MissionParam> dailyList = MissionManager.Instance.DailyMissionList;
			List<MissionParam> normalList = MissionManager.Instance.NormalMissionList;
			dailyList.Clear();
			normalList.Clear();
			user.Missions.Missions.ForEach(mission =>
			{
				// ミッション情報作成
				MissionParam param = new MissionParam();

				if (mission.Category == "daily")
				{
					//静的データ取得
					IMissionDaily m_static = staticData.GetMissionDaily(mission.MissionId);
					if (m_static != null)
					{
						List<string> parameters = null;
						param.id = mission.MissionId;
						param.type = eMissionType.Daily;
						param.state = mission.State;
						param.scene = (eMissionScene)m_static.Scene;
						// The static AgentId is shifted down by one and clamped at zero. A static
						// value of 3 gives 2, and 0 or 1 both give 0.
						param.agentId = m_static.AgentId - 1;
						if (param.agentId < 0) { param.agentId = 0; }
						param.currentCount = mission.GetValue();
						param.isPickup = mission.IsPickup;

						int element = 0;
						// A daily mission has two variants. isPickup decides whether reward,
						// target and description parameters come from PickUp or from Normal.
						if (param.isPickup)
						{
							param.reward = new Reward.RewardInfo(m_static.PickUp.Reward);
							// A requirement value that is not an integer falls back to a target of
							// 1.
							param.targetCount = int.TryParse(m_static.PickUp.Requirement.Value, out element) ? element : 1;
							parameters = m_static.PickUp.Description.Parameters;
						}
						else
						{
							param.reward = new Reward.RewardInfo(m_static.Normal.Reward);
							param.targetCount = int.TryParse(m_static.Normal.Requirement.Value, out element) ? element : 1;
							parameters = m_static.Normal.Description.Parameters;
						}

						// Up to three description parameters fill {0} to {2} of the translated
						// text. Missing ones become empty strings, so a template with two
						// placeholders and one parameter gets "" for the second.
						string param0 = (parameters.Count >= 1) ? parameters[0] : string.Empty;
						string param1 = (parameters.Count >= 2) ? parameters[1] : string.Empty;
						string param2 = (parameters.Count >= 3) ? parameters[2] : string.Empty;
						param.description = string.Format(m_static.Description.Translations[lang], param0, param1, param2);

						param.displayType = m_static.DisplayType;
						param.group = m_static.Group;
						param.bgImage = m_static.BackgroundImage;
						param.isNew = false;
						param.isSpecial = false;
						param.UpdateSortInfo();

						dailyList.Add(param);
					}
				}
				else if (mission.Category == "normal")
				{
					//静的データ取得
					IMissionNormal m_static = staticData.GetMissionNormal(mission.MissionId);
					if (m_static != null)
					{
						List<string> parameters = m_static.Description.Parameters;
						param.id = mission.MissionId;
						param.type = eMissionType.Normal;
						param.state = mission.State;
						param.scene = (eMissionScene)m_static.Scene;
						param.agentId = 0;

						string param0 = (parameters.Count >= 1) ? parameters[0] : string.Empty;
						string param1 = (parameters.Count >= 2) ? parameters[1] : string.Empty;
						string param2 = (parameters.Count >= 3) ? parameters[2] : string.Empty;
						param.description = string.Format(m_static.Description.Translations[lang], param0, param1, param2);

						int element = 0;
						param.targetCount = int.TryParse(m_static.Requirement.Value, out element) ? element : 1;
						param.currentCount = mission.GetValue();
						param.isPickup = mission.IsPickup;

						param.reward = new Reward.RewardInfo(m_static.Reward);
						param.displayType = m_static.DisplayType;
						param.group = m_static.Group;
						param.bgImage = m_static.BackgroundImage;
						param.isNew = false;
						// Only normal missions with background image 1 are marked special. Daily
						// missions never are.
						param.isSpecial = (param.bgImage == 1) ? true : false;
						param.UpdateSortInfo();

						normalList.Add(param);
					}
				}
			});

			// Ids to drop are collected first and removed afterwards, because removing inside
			// normalList.ForEach would change the list being iterated.
			List<int> removeList = new List<int>();
			//既存のリストに対する後処理
			normalList.ForEach(mission =>
			{
				switch (mission.displayType)
				{
					case (int)eMissionDisplayType.COMMON:
						// A COMMON mission after the first in its group is hidden while its
						// predecessor (same group id, index one lower) is present and neither
						// Collected nor Completed. Example: group 3 index 2 is removed while group
						// 3 index 1 is InProgress. If the predecessor is absent from the list, the
						// mission stays.
						if (mission.group.Index > 1)
						{
							MissionParam preMission = normalList.Find(target =>
							{
								return ((target.group.Id == mission.group.Id) && (target.group.Index == mission.group.Index - 1));
							});

							if ((preMission != null) && (preMission.state != MissionState.Collected) && (preMission.state != MissionState.Completed))
							{
								removeList.Add(mission.id);
							}
						}
						break;
					case (int)eMissionDisplayType.MAIN:
						// MAIN missions stay only once Completed or Collected. SUB, TUTORIAL and
						// any other display type are always removed.
						if ((mission.state != MissionState.Collected) && (mission.state != MissionState.Completed))
						{
							removeList.Add(mission.id);
						}
						break;
					case (int)eMissionDisplayType.SUB:
					case (int)eMissionDisplayType.TUTORIAL:
					default:
						removeList.Add(mission.id);
						break;
				}
			});
			removeList.ForEach(id =>
			{
				MissionParam param = NormalMissionList.Find(mission =>
				{
					return (mission.id == id);
				});

				NormalMissionList.Remove(param);
			});
		}
		/// <summary>
		/// ミッションの設定テストサンプル
		/// ゲーム終了後、ゲームサーバに送る
		/// </summary>
		private void SampleProcess()
		{
			// マリガン実行
			MissionManager.Instance.AddParam("doMulligan", 1, string.Empty);
			// 踏み越え
			MissionManager.Instance.AddUseAbility(ServerUnitLabelDefine.SpEffectLabel.Trample);
			// BreakParamでガード
			MissionManager.Instance.AddUseAbility(ServerUnitLabelDefine.SpEffectLabel.NowBpGuard);
			// モンスターのカード使用
			MissionManager.Instance.AddUseCardWithCategory(CardCategory.Monster);
			// 進化モンスターのカード使用
			MissionManager.Instance.AddUseCardWithCategory(CardCategory.EvoMonster);
			// ジョーカーのカード使用
			MissionManager.Instance.AddUseCardWithCategory(CardCategory.Joker);
			// 赤ユニットの召喚
			MissionManager.Instance.AddSummonUnitWithColor(CardColor.Red);
			// BP
			MissionManager.Instance.SetUnitBP(13500);
			// CP
			MissionManager.Instance.SetStoreCP(6);
			// 1ターンでの攻撃回数
			MissionManager.Instance.AddDoAttacksInOneTurn(8);

			Observable.FromCoroutine(() => SingletonMonoBehaviour<MissionManager>.Instance.UpdateMission(() => { }), false);

			//ミッション達成時、MissionCompletedログ表示する
			if (MissionManager.Instance.IsCompletedMission())
			{
				MissionDialogController mission = CommonDialogManager.Instance.DialogMission;
				mission.SetAction(null, () => { });
				mission.OpenMissionWindow();
			}
		}

		/// <summary>
		/// 更新用のキー取得
		/// </summary>
		/// <param name="i_RequirementType">要件タイプ</param>
		/// <param name="i_Param">要件パラメータ</param>
		/// <returns>キー</returns>
		public string GetKey(string i_RequirementType, string i_Param)
		{
			// Plain concatenation. "useCardWithCategory" with "Monster" gives
			// "useCardWithCategoryMonster", and an empty parameter gives the bare requirement
			// type.
			return i_RequirementType + i_Param;
		}

		/// <summary>
		/// ミッション情報取得
		/// </summary>
		/// <param name="i_RequirementType">要件タイプ</param>
		/// <param name="i_Param">要件パラメータ</param>
		/// <returns></returns>
		public MissionUpdateData GetMissionUpdateData(string i_RequirementType, string i_Param)
		{
			MissionUpdateData data = m_MissionUpdateDataList.Find(mission =>
			{
				return (mission.m_Key == GetKey(i_RequirementType, i_Param));
			});
			return data;
		}

		/// <summary>
		/// ミッションの更新用の要素をキューに格納
		/// </summary>
		/// <param name="i_RequirementType">要件タイプ</param>
		/// <param name="i_Value">加算値</param>
		/// <param name="i_Param">パラメータ</param>
		public void AddParam(string i_RequirementType, int i_Value = 1, string i_Param = "")
		{
			MissionUpdateData data = GetMissionUpdateData(i_RequirementType, i_Param);

			// Repeated events with the same type and parameter add up in one entry. Three
			// AddParam("doMulligan", 1) calls leave one entry with value 3.
			if (data != null)
			{
				data.m_Value += i_Value;
			}
			else
			{
				MissionUpdateData mission = new MissionUpdateData();
				mission.m_Type = i_RequirementType;
				mission.m_Key = GetKey(i_RequirementType, i_Param);
				mission.m_Params = i_Param;
				mission.m_Value = i_Value;

				m_MissionUpdateDataList.Add(mission);
			}
		}

		/// <summary>
		/// ミッションの更新用の情報があるかどうか
		/// </summary>
		/// <returns></returns>
		public bool IsUpdateMission()
		{
			return (m_MissionUpdateDataList.Count != 0);
		}

		/// <summary>
		/// ミッションのゲーム内更新処理
		/// </summary>
		/// <param name="i_Action"></param>
		/// <returns></returns>
		public IEnumerator UpdateMission(Action i_Action)
		{
			// With an empty queue the request is skipped, but the loading window is still closed
			// and i_Action still runs.
			bool isFinished = (IsUpdateMission() == false); // 処理の終了フラグ

			if (isFinished == false)
			{
				LoadingWindowManager.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);

				// リクエスト用のミッション情報作成
				List<MissionUpdate> missionUpdateList = new List<MissionUpdate>();
				MissionUpdateDataList.ForEach(mission =>
				{
					MissionUpdate missionUpdate = new MissionUpdate(mission.m_Type);

					missionUpdate.SetData(mission.m_Value);

					// A numeric parameter is sent as an int and anything else as a string. An
					// empty parameter adds none.
					if (string.IsNullOrEmpty(mission.m_Params) == false)
					{
						int param = 0;
						if (int.TryParse(mission.m_Params, out param))
						{
							missionUpdate.AddParam(param);
						}
						else
						{
							missionUpdate.AddParam(mission.m_Params);
						}
					}

					missionUpdateList.Add(missionUpdate);
				});

				UserDataManager
					.Instance
					.Missions
					.Update(missionUpdateList,
							(ex) =>
							{
								// An ignorable error clears the queue just like a success. Any
								// other error is reported and leaves isFinished false, so the loop
								// below keeps waiting and the queue is kept.
								if (ex != null)
								{
									if (SingletonMonoBehaviour<ErrorLogging>.Instance.IsIgnoreError(ex.Message))
									{
										m_MissionUpdateDataList.Clear();
										isFinished = true;	//エラー
									}
									else
									{
										SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(ex.Message);	//通信エラー
									}
								}
								else
								{
									m_MissionUpdateDataList.Clear();
									isFinished = true;	//正常
								}
							});
			}

			// The callback sets the local isFinished captured by the lambda. The coroutine polls
			// it once per frame.
			while (isFinished == false)
			{
				// アップデートが終わるまで待つ
				yield return null;
			}

			LoadingWindowManager.Instance.Close();

			if (i_Action != null)
			{
				i_Action();
			}
		}

		#endregion

		#region ミッション更新

		// ここから先は確定したミッション


		/// <summary>
		/// 更新されるミッションを保持する
		/// </summary>
		/// <param name="i_param"></param>
		public void SetMissionParam(MissionParam i_param)
		{
			// Replaces entries with the same id in the list for the record's type. If no entry
			// matches, nothing is added.
			List<MissionParam> missions = MissionParamList[(int)i_param.type];
			for (int i = 0; i < missions.Count; i++)
			{
				if (missions[i].id == i_param.id)
				{
					missions[i] = i_param;
				}
			}
		}

		/// <summary>
		/// 保持しているミッションを取得
		/// </summary>
		/// <param name="i_missionId"></param>
		/// <param name="i_missionType"></param>
		/// <returns></returns>
		public MissionParam GetParam(int i_missionId, eMissionType i_missionType)
		{
			// Types at or above Max return null instead of indexing past the two inner lists.
			if (i_missionType >= eMissionType.Max)
			{
				return null;
			}

			foreach (MissionParam param in MissionParamList[(int)i_missionType])
			{
				if (param.id == i_missionId)
				{
					return param;
				}
			}

			return null;
		}

		/// <summary>
		/// ミッション表示用の整形
		/// </summary>
		public void SortList()
		{
			// Daily missions are ordered with pickup missions first. Normal missions are ordered
			// by sortInfo. Both break ties by ascending id.
			DailyMissionList.Sort(CompareMissionPickup);
			NormalMissionList.Sort(CompareMissionState);
		}
		/// <summary>
		/// ソート用（状態 昇順）
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		private int CompareMissionState(MissionParam a, MissionParam b)
		{
			// Uses the enum values of sortInfo as the order, so the declared order of
			// eMissionSortInfo decides which group appears first.
			int sortInfo = (int)a.sortInfo - (int)b.sortInfo;

			if (sortInfo != 0)
			{
				return sortInfo;
			}

			return CompareMissionId(a, b);
		}
		/// <summary>
		/// ソート用（ミッションID 昇順）
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		private int CompareMissionId(MissionParam a, MissionParam b)
		{
			return a.id - b.id;
		}
		/// <summary>
		/// ソート用（回収可能 降順）
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		private int CompareMissionPickup(MissionParam a, MissionParam b)
		{
			//回収可能かを数値に変換
			int pickupA = ((a.isPickup) ? 0 : 1);
			// Pickup maps to 0 and others to 1, so pickup missions come first. Example: a pickup
			// id 9 sorts before a non-pickup id 2.
			int pickupB = ((b.isPickup) ? 0 : 1);

			//数値を比較
			int pickup = pickupA - pickupB;

			if (pickup != 0)
			{
				return pickup;
			}
			return CompareMissionId(a, b);
		}

		/// <summary>
		/// チュートリアルミッション終了判定
		/// </summary>
		/// <returns></returns>
		public bool IsCompletedTutorialMission()
		{
			//ミッション１〜４の間で未達成ミッションがあるか
			MissionParam param = NormalMissionList.Find(mission =>
			{
				// Returns true unless one of the normal missions with ids 1 to 4 is still
				// InProgress. Ids that are absent from the list count as finished.
				return ((mission.id >= 1) && (mission.id <= 4) && (mission.state == MissionState.InProgress));
			});

			if (param != null)
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// チュートリアルミッション終了判定
		/// 監修用
		/// </summary>
		/// <param name="i_MissionId"></param>
		/// <returns></returns>
		public bool IsCompletedTutorialMission(eTutorialMissionId i_MissionId)
		{
			MissionParam param = NormalMissionList.Find(mission =>
			{
				return (mission.id == (int)i_MissionId);
			});

			// A mission that is absent from the normal list counts as finished. Only InProgress
			// returns false.
			if (param == null)
			{
				return true;
			}
			if (param.state == MissionState.InProgress)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// 回収済みか
		/// </summary>
		/// <param name="i_MissionId"></param>
		/// <param name="i_MissionType"></param>
		/// <returns></returns>
		public bool IsCollected(int i_MissionId, eMissionType i_MissionType)
		{
			MissionParam param = GetParam(i_MissionId, i_MissionType);

			if (param == null)
			{
				return false;
			}

			return (param.state == MissionState.Collected);
		}

		/// <summary>
		/// 達成済みか
		/// </summary>
		/// <param name="i_MissionId"></param>
		/// <param name="i_MissionType"></param>
		/// <returns></returns>
		public bool IsCompleted(int i_MissionId, eMissionType i_MissionType)
		{
			MissionParam param = GetParam(i_MissionId, i_MissionType);

			//デイリーの通常クエで参照しており、Nullが返る場合がある
			if (param == null)
			{
				return false;
			}

			return (param.state == MissionState.Completed);
		}

		/// <summary>
		/// 回収されていないミッションが存在するか
		/// </summary>
		/// <returns></returns>
		public bool IsCompletedMission()
		{
			StaticDataManager staticData = StaticDataManager.Instance;
			IUserMissions missions = UserDataManager.Instance.Missions;

			// Returns true at the first uncollected mission whose static definition is not HIDDEN.
			// The daily definition is checked before the normal one, and missions with neither
			// definition are skipped.
			foreach (var mission in missions.UncollectedMissions)
			{
				// 非表示以外なら通知
				IMissionDaily dailyMission = staticData.GetMissionDaily(mission.MissionId);
				if (dailyMission != null)
				{
					if (dailyMission.DisplayType != (int)eMissionDisplayType.HIDDEN)
					{
						return true;
					}
					continue;
				}

				IMissionNormal normalMission = staticData.GetMissionNormal(mission.MissionId);
				if (normalMission != null)
				{
					if (normalMission.DisplayType != (int)eMissionDisplayType.HIDDEN)
					{
						return true;
					}
					continue;
				}
			}
			return false;
		}

		/// <summary>
		/// 回収最優先のミッションを取得
		/// </summary>
		/// <returns></returns>
		public MissionParam GetCompletedMission()
		{
			//デイリーから回収ボタンを押下していく
			MissionParam completedMission = DailyMissionList.Find(mission =>
			{
				// Daily missions win over normal ones. Within a list the first match in current
				// order is taken, so SortList changes which mission is returned.
				return ((mission.state == MissionState.Completed) && (mission.displayType != (int)eMissionDisplayType.HIDDEN));
			});

			if (completedMission != null)
			{
				return completedMission;
			}

			//ノーマルから回収ボタンを押下していく
			completedMission = NormalMissionList.Find(mission =>
			{
				return ((mission.state == MissionState.Completed) && (mission.displayType != (int)eMissionDisplayType.HIDDEN));
			});

			if (completedMission != null)
			{
				return completedMission;
			}

			return null;
		}

		/// <summary>
		/// バトルで使用するためトップ画面へ戻った場合以外は初期化しない
		/// </summary>
		public void ChangeScene()
		{
		}

		/// <summary>
		/// MISSIONアイコンがNEW状態か？
		/// </summary>
		/// <returns></returns>
		public bool IsVisibleNoticeIcon()
		{
			// Only the normal list is checked. SetupMission itself sets isNew to false on every
			// record.
			for (int i = 0; i < NormalMissionList.Count; i++)
			{
				if (NormalMissionList[i].isNew == true)
				{
					return true;
				}
			}
			return false;
		}

		#endregion

		#region ミッション情報
		/// <summary>
		/// ミッション情報を作成
		/// </summary>
		public void CreateActisData()
		{
			// The list is built only once. Later calls keep the existing entries.
			if(ActisDataList == null)
			{
				ActisDataList = new List<MissionActisData>();

				//暫定
				string[] tmpMessage =
				{
					"デイリーミッションです。",
					"ノーマルミッションです。",
					"ミッションを達成しました。",
					"ミッションが追加されました。",
					"ミッション情報へようこそ。",
					"早起きは三文の得です。",
					"今日もがんばりましょう。",
					"順調ですか？"
				};

				// Each pattern value is also used as the index into tmpMessage. The loop starts at
				// DAILY_MISSION and stops when the enum's integer value reaches the array length.
				for (eMissionActisPattern pattern = eMissionActisPattern.DAILY_MISSION; (int)pattern < tmpMessage.Length; pattern++)
				{
					MissionActisData data = new MissionActisData();
					data.pattern = pattern;
					data.message = tmpMessage[(int)pattern];
					ActisDataList.Add(data);
				}
			}
		}
		#endregion

		#region ミッション更新用
		/// <summary>
		///  ミッションの更新用の要素をキューに格納
		/// </summary>
		/// <param name="i_AbilityId"></param>
		public void AddUseAbility(ServerUnitLabelDefine.SpEffectLabel i_AbilityId)
		{
			//アビリティ使用
			AddParam("useAbility", 1, MissionDefine.ABILITY_NAME_LIST[(int)i_AbilityId]);
		}

		/// <summary>
		/// ミッションの更新用の要素をキューに格納
		/// </summary>
		/// <param name="i_Category"></param>
		public void AddUseCardWithCategory(CardCategory i_Category)
		{
			// Dummy is ignored, which also keeps it from starting or breaking a streak.
			if (i_Category == CardCategory.Dummy)
			{
				return;
			}

			string param = i_Category.ToString();

			//カード使用
			AddParam("useCardWithCategory", 1, param);

			// Each category has its own streak entry whose value is the longest run seen. Example:
			// Monster, Monster, Monster makes the Monster entry 1, then 2, then 3. A following
			// Joker creates a Joker entry with value 1 and makes Joker the previous category.
			MissionUpdateData data = GetMissionUpdateData("useContinuouslyCardWithCategory", param);
			if (data != null)
			{
				// Switching back to a category that already has an entry restarts its streak at 1
				// and makes it the previous category.
				if (m_Counter.PrevCategory == i_Category)
				{
					m_Counter.ContinuouslyCount++;

					// The stored value only grows. A later, shorter run leaves the longer record
					// in place.
					if (m_Counter.ContinuouslyCount > data.m_Value)
					{
						data.m_Value = m_Counter.ContinuouslyCount;
					}
				}
				else
				{
					m_Counter.PrevCategory = i_Category;
					m_Counter.ContinuouslyCount = 1;
				}
			}
			else
			{
				// 連続カード使用
				AddParam("useContinuouslyCardWithCategory", 1, param);

				m_Counter.PrevCategory = i_Category;
				m_Counter.ContinuouslyCount = 1;
			}
		}

		/// <summary>
		/// ミッションの更新用の要素をキューに格納
		/// </summary>
		/// <param name="i_Color"></param>
		public void AddSummonUnitWithColor(CardColor i_Color)
		{
			if (i_Color == CardColor.Dummy)
			{
				return;
			}

			AddParam("summonUnitWithColor", 1, i_Color.ToString());
		}

		/// <summary>
		/// ミッションの更新用の要素をキューに格納
		/// </summary>
		/// <param name="i_Value"></param>
		public void SetUnitBP(int i_Value)
		{
			// Keeps the highest BP reported rather than a sum. Reporting 9000 and then 13500
			// stores 13500, and a later 8000 leaves it unchanged.
			MissionUpdateData data = GetMissionUpdateData("getUnitBp", string.Empty);
			if (data != null)
			{
				if (i_Value > data.m_Value)
				{
					data.m_Value = i_Value;
				}
			}
			else
			{
				AddParam("getUnitBp", i_Value, string.Empty);
			}
		}

		/// <summary>
		/// ミッションの更新用の要素をキューに格納
		/// </summary>
		/// <param name="i_Value"></param>
		public void SetStoreCP(int i_Value)
		{
			// Same keep-the-maximum rule as SetUnitBP, applied to stored CP.
			MissionUpdateData data = GetMissionUpdateData("storeCp", string.Empty);
			if (data != null)
			{
				if (i_Value > data.m_Value)
				{
					data.m_Value = i_Value;
				}
			}
			else
			{
				AddParam("storeCp", i_Value, string.Empty);
			}
		}

		/// <summary>
		/// ミッションの更新用の要素をキューに格納
		/// </summary>
		/// <param name="i_Damage"></param>
		public void AddDoDamageInOneTurn(int i_Damage)
		{
			// The per-turn counters only add up here. SwitchTurn or GameSet decide whether the
			// total becomes the best record.
			m_Counter.CurrentCount.LifeDamage += i_Damage;
		}

		/// <summary>
		/// ミッションの更新用の要素をキューに格納
		/// </summary>
		/// <param name="i_DrawNum"></param>
		public void AddDrawCardInOneTurn(int i_DrawNum)
		{
			m_Counter.CurrentCount.DrawCount += i_DrawNum;
		}

		/// <summary>
		/// ミッションの更新用の要素をキューに格納
		/// </summary>
		/// <param name="i_AttackNum"></param>
		public void AddDoAttacksInOneTurn(int i_AttackNum)
		{
			m_Counter.CurrentCount.AttackCount += i_AttackNum;
		}

		/// <summary>
		/// バトルカウンター初期化
		/// </summary>
		public void ResetBattleCounter()
		{
			// Drops any queued updates not yet sent by UpdateMission, as well as every counter.
			m_MissionUpdateDataList.Clear();

			m_Counter.Reset();
		}

		/// <summary>
		/// バトルカウンター更新
		/// </summary>
		private void UpdateBattleCounter()
		{
			// Each counter is compared on its own, so the best damage and best draw count can come
			// from different turns.
			if (m_Counter.CurrentCount.LifeDamage > m_Counter.BestCount.LifeDamage)
			{
				m_Counter.BestCount.LifeDamage = m_Counter.CurrentCount.LifeDamage;
			}

			if (m_Counter.CurrentCount.DrawCount > m_Counter.BestCount.DrawCount)
			{
				m_Counter.BestCount.DrawCount = m_Counter.CurrentCount.DrawCount;
			}

			if (m_Counter.CurrentCount.AttackCount > m_Counter.BestCount.AttackCount)
			{
				m_Counter.BestCount.AttackCount = m_Counter.CurrentCount.AttackCount;
			}
		}

		/// <summary>
		/// ターン変更
		/// </summary>
		public void SwitchTurn()
		{
			// The turn just finished is folded into the best records before its counters are
			// cleared.
			UpdateBattleCounter();

			m_Counter.CurrentCount.Reset();
		}

		/// <summary>
		/// ゲーム終了
		/// </summary>
		public void GameSet()
		{
			// The last turn is folded in first so it can count toward the per-turn records.
			UpdateBattleCounter();

			AddValueInOneTurn("doDamageInOneTurn", m_Counter.BestCount.LifeDamage);
			AddValueInOneTurn("drawCardInOneTurn", m_Counter.BestCount.DrawCount);
			AddValueInOneTurn("doAttacksInOneTurn", m_Counter.BestCount.AttackCount);

			// CurrentCount is not reset after UpdateBattleCounter, so this passes the damage of
			// the final turn only.
			AddWinByNDamageInOneTurn(m_Counter.CurrentCount.LifeDamage);
		}

		/// <summary>
		/// ターン内ミッションの要件代入値取得
		/// </summary>
		/// <param name="i_RequirementType"></param>
		/// <returns></returns>
		private List<int> GetValuesInOneTurn(string i_RequirementType)
		{
			List<int> valueList = new List<int>();
			StaticDataManager staticData = StaticDataManager.Instance;

			// Thresholds come from normal missions whose requirement type matches and from daily
			// missions whose Normal requirement matches. Their PickUp value is read without
			// checking the PickUp type.
			List<IMissionNormal> missionListN = staticData.GetMissionsNormal().ToList().FindAll(mission =>
			{
				return (mission.Requirement.Type == i_RequirementType);
			});

			List<IMissionDaily> missionListD = staticData.GetMissionsDaily().ToList().FindAll(mission =>
			{
				return (mission.Normal.Requirement.Type == i_RequirementType);
			});

			missionListN.ForEach(mission =>
			{
				int param = 0;
				if (int.TryParse(mission.Requirement.Value, out param))
				{
					valueList.Find(value =>
					{
						return (value == param);
					});

					// Zero values are skipped, and values that do not parse as integers never
					// reach this point.
					if (param != 0)
					{
						valueList.Add(param);
					}
				}
			});

			missionListD.ForEach(mission =>
			{
				int param = 0;
				if (int.TryParse(mission.Normal.Requirement.Value, out param))
				{
					valueList.Find(value =>
					{
						return (value == param);
					});

					if (param != 0)
					{
						valueList.Add(param);
					}
				}

				if (int.TryParse(mission.PickUp.Requirement.Value, out param))
				{
					valueList.Find(value =>
					{
						return (value == param);
					});

					if (param != 0)
					{
						valueList.Add(param);
					}
				}
			});

			return valueList;
		}

		/// <summary>
		/// ターン内ミッションの更新
		/// </summary>
		/// <param name="i_RequirementType"></param>
		/// <param name="i_Value"></param>
		private void AddValueInOneTurn(string i_RequirementType, int i_Value)
		{
			// Nothing is queued when the value meets none of the thresholds. Example: with
			// thresholds 3 and 5, a best of 2 adds no entry, while a best of 4 stores 4.
			List<int> requirementValues = GetValuesInOneTurn(i_RequirementType);

			requirementValues.ForEach(value =>
			{
				// A value exactly equal to a threshold counts.
				// With thresholds 3 and 5 and a value of 5, both qualify. The stored value is
				// the achieved number and is the same for every threshold that passes.
				if (i_Value >= value)
				{
					MissionUpdateData data = GetMissionUpdateData(i_RequirementType, string.Empty);

					if (data != null)
					{
						// The entry is overwritten with the achieved value rather than increased,
						// so passing several thresholds never adds them together.
						data.m_Value = i_Value;
					}
					else
					{
						AddParam(i_RequirementType, i_Value, string.Empty);
					}
				}
			});
		}

		/// <summary>
		/// ミッション説明文を取得
		/// </summary>
		/// <param name="i_RequirementType"></param>
		/// <returns></returns>
		private List<MissionDescription> GetDescriptionList(string i_RequirementType)
		{
			StaticDataManager staticData = StaticDataManager.Instance;

			List<IMissionNormal> missionListN = staticData.GetMissionsNormal().ToList().FindAll(mission =>
			{
				return (mission.Requirement.Type == i_RequirementType);
			});

			List<IMissionDaily> missionListD = staticData.GetMissionsDaily().ToList().FindAll(mission =>
			{
				return (mission.Normal.Requirement.Type == i_RequirementType);
			});

			List<MissionDescription> descriptionList = new List<MissionDescription>();

			// Every matching normal mission contributes its description. Daily missions contribute
			// only when currently held, and then only the variant (PickUp or Normal) that record
			// uses.
			missionListN.ForEach(mission =>
			{
				descriptionList.Add(mission.Description);
			});

			missionListD.ForEach(mission =>
			{
				MissionParam param = GetParam(mission.Id, eMissionType.Daily);

				if (param != null)
				{
					//ミッション内容は回収・通常どちらかの内容が格納されている
					MissionDescription description = (param.isPickup) ? mission.PickUp.Description : mission.Normal.Description;

					descriptionList.Add(description);
				}
			});

			return descriptionList;
		}

		/// <summary>
		/// ターン内攻撃回数ミッションの値取得
		/// </summary>
		/// <returns></returns>
		private List<int> GetDoAttacksInOneTurn()
		{
			List<int> attackNumList = new List<int>();

			List<MissionDescription> descriptionList = GetDescriptionList("doAttacksInOneTurn");

			descriptionList.ForEach(description =>
			{
				int param = 0;
				// The threshold is read from the second description parameter, so each description
				// needs at least two parameters.
				if (int.TryParse(description.Parameters[1], out param))
				{
					attackNumList.Find(num =>
					{
						return (num == param);
					});

					if (param != 0)
					{
						attackNumList.Add(param);
					}
				}
			});

			return attackNumList;
		}

		/// <summary>
		/// ターン内ダメージ勝利ミッションの値取得
		/// </summary>
		/// <returns></returns>
		private List<int> GetWinByNDamageInOneTurn()
		{
			List<int> damageList = new List<int>();

			List<MissionDescription> descriptionList = GetDescriptionList("winByNDamageInOneTurn");

			descriptionList.ForEach(description =>
			{
				int param = 0;
				// Uses the second description parameter as the damage threshold, as
				// GetDoAttacksInOneTurn does.
				if (int.TryParse(description.Parameters[1], out param))
				{
					damageList.Find(damage =>
					{
						return (damage == param);
					});

					if (param != 0)
					{
						damageList.Add(param);
					}
				}
			});

			return damageList;
		}

		/// <summary>
		/// ターン内ダメージ勝利ミッションの更新
		/// </summary>
		/// <param name="i_Damage"></param>
		private void AddWinByNDamageInOneTurn(int i_Damage)
		{
			List<int> oneTurnAttackNums = GetWinByNDamageInOneTurn();

			oneTurnAttackNums.ForEach(damage =>
			{
				// Strictly greater is required here, unlike AddValueInOneTurn. Example: with
				// thresholds 5 and 10, final-turn damage of 7 queues one entry with parameter "5"
				// and value 1. Damage of exactly 5 queues none.
				if (i_Damage > damage)
				{
					MissionUpdateData data = GetMissionUpdateData("winByNDamageInOneTurn", damage.ToString());

					// Each threshold is queued at most once per battle. A repeated GameSet does
					// not raise the value above 1.
					if (data == null)
					{
						AddParam("winByNDamageInOneTurn", 1, damage.ToString());
					}
				}
			});
		}
		#endregion
	}
}
