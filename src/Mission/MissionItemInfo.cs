/*
 * Shows one mission row: description, progress text and bar, the first reward item with its count,
 * a NEW mark, a state stamp and a background sprite chosen from the mission's state. Initialize
 * looks up the mission's parameters in MissionManager by id and type, fills the row, loads the
 * reward icon asynchronously and then applies ChangeStateSetup. PlayCompleteAnim shows the reward
 * again and plays the completion stamp, and WaitAnimation then marks the mission collected in the
 * manager before running the caller's callback.
 */
using Alralin.Modules.Data.Enums;
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Mission
{
	/// <summary>
	/// 報酬の情報
	/// </summary>
	public class MissionItemInfo : MonoBehaviour
	{
		[Tooltip("台紙")][SerializeField] private Image m_Base = null;
		[Tooltip("台紙アニメ")][SerializeField] private Animator m_Animator = null;

		[Tooltip("ミッション内容")][SerializeField] private Text m_MissionContents = null;
		[Tooltip("達成率")][SerializeField] private Text m_AchievmentRate = null;
		[Tooltip("達成度バー")][SerializeField]	private Slider m_AchievmentBar = null;
		[Tooltip("達成100%画像")][SerializeField]private Image m_AchievmentFull = null;

		[Tooltip("報酬アイコン")][SerializeField]private GameObject m_RewardIcon = null;
		[Tooltip("報酬アイコンの影")][SerializeField]private GameObject m_RewardIconShadow = null;
		[Tooltip("個数の親")][SerializeField]private GameObject m_NumberBase = null;
		[Tooltip("パック数")][SerializeField]private General.SimpleNumberViewer m_NumberPack = null;
		[Tooltip("RPの値")][SerializeField]private General.SimpleNumberViewer m_NumberRP = null;
		[Tooltip("NEWアイコン")][SerializeField]private Image m_NewIcon = null;

		[Tooltip("ボタン")][SerializeField]private Button m_Button = null;

		[Tooltip("達成済みスタンプ")][SerializeField]private Image m_CompleteStamp = null;

		// とっといたビルドインフォ
		private int m_RewardCount = 0;
		/// <summary>
		/// PlayCompleteAnim shows the reward again only while this is false; m_RewardCount above
		/// keeps the first reward item's count for that same step.
		/// </summary>
		private bool m_IsEmptyReward = false;

		//==========================================================================================================
		// プロパティ
		//==========================================================================================================
		/// <summary>
		/// ウィンドウ制御クラス
		/// </summary>
		public MissionWindowBase MissionWindow { get; set; }
		/// <summary>
		/// ミッションID
		/// </summary>
		public int MissionId { get; set; }
		/// <summary>
		/// ミッションタイプ
		/// </summary>
		public eMissionType MissionType { get; set; }
		/// <summary>
		/// 達成済みかの
		/// </summary>
		public bool IsCompleted { get { return SingletonMonoBehaviour<MissionManager>.Instance.IsCompleted(MissionId, MissionType); } }

		//==========================================================================================================
		// メソッド
		//==========================================================================================================
		void Start()
		{
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <returns></returns>
		public IEnumerator Initialize(MissionWindowBase i_Base, int i_Id, eMissionType i_Type)
		{
			MissionWindow = i_Base;
			MissionId = i_Id;
			MissionType = i_Type;

			MissionParam param = SingletonMonoBehaviour<MissionManager>.Instance.GetParam(MissionId, MissionType);
			// Complete when the count reaches or passes the target; the full image is then shown.
			bool isComplete = (param.currentCount >= param.targetCount);

			// ミッション内容
			m_MissionContents.text = param.description;

			// 達成率
			m_AchievmentRate.text = param.currentCount.ToString() + "/" + param.targetCount.ToString();

			// 達成バー
			m_AchievmentBar.value = (float)param.currentCount / (float)param.targetCount;
			// With 3 of 5 done the text reads 3/5 and the bar 0.6; a count above target gives a
			// value over 1, which the Slider clamps to its maximum.
			m_AchievmentFull.gameObject.SetActive(isComplete);

			// NEWアイコン
			if (m_NewIcon){ m_NewIcon.gameObject.SetActive(param.isNew); ;	}

			// 報酬アイコン
			m_RewardCount = 0;
			// Only the first entry of ItemInfoList is displayed; a null reward or an empty list
			// leaves the icon and numbers untouched and m_RewardCount at 0.
			if (param.reward != null && null != param.reward.ItemInfoList && param.reward.ItemInfoList.Count > 0)
			{
				Reward.RewardInfo.ItemInfo itemInfo = param.reward.ItemInfoList[0];
				// Item types without a case leave the number displays as they were.
				switch (itemInfo.itemType)
				{
					case Reward.RewardInfo.eItemType.RP:
						{
							// The count label appears only for counts above 1, so a single RP
							// shows just the icon.
							m_NumberBase.SetActive(itemInfo.count > 1);
							m_NumberPack.gameObject.SetActive(false);
							m_NumberRP.gameObject.SetActive(true);
							m_NumberRP.OnValueChange(itemInfo.count);
							m_RewardCount = itemInfo.count;
						}
						break;
					// Card packs and gold frames share the pack number display.
					case Reward.RewardInfo.eItemType.CARD_PACK:
					case Reward.RewardInfo.eItemType.GOLD_FRAME:
						{
							m_NumberBase.SetActive(itemInfo.count > 1);
							m_NumberPack.gameObject.SetActive(true);
							m_NumberRP.gameObject.SetActive(false);
							m_NumberPack.OnValueChange(itemInfo.count);
							m_RewardCount = itemInfo.count;
						}
						break;
					case Reward.RewardInfo.eItemType.STARTER_DECK:
						// Starter decks show no number and keep m_RewardCount at 0, so
						// PlayCompleteAnim also keeps the number base hidden.
						m_NumberBase.SetActive(false);
						m_NumberPack.gameObject.SetActive(false);
						m_NumberRP.gameObject.SetActive(false);

						m_RewardIconShadow.SetActive(true);
						m_RewardCount = 0;
						break;
				}
				// 非同期でアイコンの読み込み処理
				Observable.FromCoroutine(() => General.PackPrefabLoader.LoadAsyncItemIcon(itemInfo, (packObj) =>
				{
					// The loaded object goes under m_RewardIcon; if the mission already counts as
					// completed by then, icon, shadow and number are hidden until PlayCompleteAnim
					// shows them again.
					UnityEx.CreateAddChild(m_RewardIcon.gameObject, packObj, false);

					// アイコンの読み込みが終わった時に完了アニメーションになってたら
					if (IsCompleted && m_RewardIcon != null)
					{
						// 必要のない表示を落とす
						m_RewardIcon.SetActive(false);
						m_RewardIconShadow.SetActive(false);
						m_NumberBase.SetActive(false);
					}
				}), false).Subscribe().AddTo(this);
			}

			ChangeStateSetup();

			m_Button.OnClickAsObservable().Subscribe(_ =>
			{
			}).AddTo(this);

			yield break;
		}

		/// <summary>
		/// ミッションの状態に合わせた画像とかの更新
		/// </summary>
		public void ChangeStateSetup()
		{
			MissionParam param = SingletonMonoBehaviour<MissionManager>.Instance.GetParam(MissionId, MissionType);

			// Collected rows show the stamp without a state animation; Completed rows are the ones
			// treated as gray below.
			bool isAlreadyClear = param.state == MissionState.Collected;
			bool isGray = param.state == MissionState.Completed;

			m_CompleteStamp.gameObject.SetActive(isAlreadyClear);
			if (isAlreadyClear == false)
			{
				// Stamp animations, sprite types and base ids are all arrays indexed by the
				// integer value of the enum.
				string animName = MissionDefine.ANIM_NAME_STAMP[(int)param.state];
				if (m_Animator != null)
				{
					m_Animator.Play(animName);
				}
			}

			// 各ミッションの背景
			string spriteName = string.Empty;

			// 特別ミッションの表示はここで切り替え
			if(param.isSpecial == true && isAlreadyClear == false && isGray == false && param.type == eMissionType.Normal)
			{
				// Special normal missions that are neither collected nor completed use background
				// id 2 instead of the state-based id.
				spriteName = string.Format(MissionDefine.SPRITE_NAME_BASE, MissionDefine.SPRITE_NAME_TYPE[(int)param.type], 2);
			}
			else
			{
				spriteName = string.Format(MissionDefine.SPRITE_NAME_BASE, MissionDefine.SPRITE_NAME_TYPE[(int)param.type], MissionDefine.SPRITE_NAME_BASE_ID[(int)param.state]);
			}

			if(m_Base != null)
			{
			    // The sprite is assigned when the atlas load finishes, so the previous sprite
			    // stays until then.
			    DeckEdit.DeckEditHelper.LoadSpriteAsObservable(MissionDefine.TEXTURE_ATLAS_PATH_MISSION, spriteName).Subscribe(sprite =>
			    {
			    	m_Base.sprite = sprite;
			    }).AddTo(this);
			}
		}

		/// <summary>
		/// 完了演出開始
		/// </summary>
		/// <returns></returns>
		public IEnumerator PlayCompleteAnim(UnityEngine.Events.UnityAction i_action)
		{
			// 報酬表示
			if (m_RewardIcon != null && !m_IsEmptyReward)
			{
				m_RewardIcon.SetActive(true);         
				m_RewardIconShadow.SetActive(true);         
				// The number base comes back only for counts above 1, as in Initialize.
				m_NumberBase.SetActive(m_RewardCount > 1);
			}

			// 達成済みアニメーション開始
			if (m_Animator != null)
			{
				// Without an animator the callback is never run and the mission state is left as
				// it was.
				m_Animator.Play(MissionDefine.ANIM_NAME_STAMP_COMPLETE);
				SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play(General.CommonSEManager.CueId.kActisJumpEffect);
				yield return StartCoroutine(WaitAnimation(i_action));
			}

			yield break;
		}

		public IEnumerator WaitAnimation(UnityEngine.Events.UnityAction i_action)
		{
			yield return null;

			// One frame is skipped first so Animator.Play has taken effect before layer 0 is
			// polled.
			while (m_Animator.IsAnimationEnd(0) == false)
			{
				yield return null;
			}

			// ミッション完了処理
			MissionParam param = SingletonMonoBehaviour<MissionManager>.Instance.GetParam(MissionId, MissionType);
			// The mission is marked Collected and its sort data refreshed before the callback, so
			// code run from the callback reads the new state.
			param.state = MissionState.Collected;
			param.UpdateSortInfo();

			if (i_action != null)
			{
				i_action();
			}

			yield break;
		}
	}
}
