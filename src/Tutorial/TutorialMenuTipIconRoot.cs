/*
 * Drives the tutorial menu's row of tip icons and its reward-received icon. Start hides the root,
 * and Open shows it, optionally snapping the tip animator to the end of its in-animation. The
 * casual and non-casual setup methods both first call SetupCursor to place the cursors and clear
 * icons, then set which icon buttons accept input. The WaitFor methods let callers yield until the
 * tip or clear animator reports that layer 0 has finished.
 */
using UnityEngine;
using System.Collections;
using UniRx;
using System;

namespace Tutorial
{
	/// <summary>
	/// チュートリアルメニューティップアイコンコントローラー
	/// </summary>
	public class TutorialMenuTipIconRoot : MonoBehaviour
	{
		[SerializeField]
		[Tooltip("チップアイコン")]
		TutorialMenuTipIcon[] m_tipIconList;

		[SerializeField]
		[Tooltip("報酬受け取り済みアイコン")]
		GameObject m_receivedRewardIcon;

		/// <summary>
		/// メニューチップアイコン
		/// </summary>
		public TutorialMenuTipIcon[] MenuTipIconList
		{
			set { m_tipIconList = value; }
			get { return m_tipIconList; }
		}

		[SerializeField]
		[Tooltip("チップ表示時アニメータ")]
		Animator m_animatorTip;

		[SerializeField]
		[Tooltip("クリア表示アニメータ")]
		Animator m_animatorClear;

		// Start is called before the first frame update
		void Start()
		{
			SetVisible(false);
		}

		/// <summary>
		/// 開く(表示させる)
		/// </summary>
		/// <param name="i_idle">アニメーションを開始させるか</param>
		public void Open(bool i_idle = false)
		{
			SetVisible(true);
			if (i_idle)
			{
				// AddTo ties the UniRx subscription to this object, so the coroutine is disposed
				// when the object is destroyed.
				Observable.FromCoroutine(() => TipIconRootIdle()).Subscribe().AddTo(this);
			}
		}

		/// <summary>
		/// チップアイコンルートの追加アニメーション
		/// </summary>
		IEnumerator TipIconRootIdle()
		{
			m_animatorTip.Stop();
			yield return null;
			// Normalized time 1.0 jumps straight to the end of the in-animation, so the icons
			// appear already settled instead of animating in.
			m_animatorTip.Play(TutorialDefine.TIP_ROOT_ANIM_TIP_ICON_IN, 0, 1.0f);
			yield break;
		}

		/// <summary>
		/// カーソルとボタンインタラクションの初期化
		/// </summary>
		public void InitTipIconList()
		{
			// Walks the whole serialized array rather than TIP_NUM, leaving every icon with no
			// cursor and with its button neither raycast-hit nor interactable.
			var setting_param = MenuTipIconList;
			var num = setting_param.Length;
			TutorialMenuTipIcon param = null;

			for (var i = 0; i < num; ++i)
			{
				param = setting_param[i];
				param.SetVisibleCursor(false);
				param.EnabledButtonRaycast(false);
				param.EnableButtonInteractable(false);
			}
		}

		/// <summary>
		/// 表示設定
		/// </summary>
		/// <param name="i_visible">表示する/しない</param>
		public void SetVisible(bool i_visible)
		{
			gameObject.SetActive(i_visible);
		}

		/// <summary>
		/// チップ表示アニメーションが終了するまで待つ
		/// </summary>
		public IEnumerator WaitForTipInAnimation()
		{
			// Skips one frame before polling, so a state change requested this frame is in place
			// before the end check runs.
			yield return null;

			while (!m_animatorTip.IsAnimationEnd(0))
			{
				yield return null;
			}
		}

		/// <summary>
		/// チップ全クリアアニメーションが終了するまで待つ
		/// </summary>
		public IEnumerator WaitForClearInAnimation()
		{
			yield return null;

			while (!m_animatorClear.IsAnimationEnd(0))
			{
				yield return null;
			}
		}

		/// <summary>
		/// クリア済アイコンの表示設定
		/// </summary>
		public void SetVisibleReceivedRewardIcon(bool i_visible, bool i_idle = false)
		{
			m_receivedRewardIcon.SetActive(i_visible);
			if (i_idle)
			{
				Observable.FromCoroutine(() => RewardIconIdle()).Subscribe().AddTo(this);
			}
		}
		/// <summary>
		/// 報酬確認SEディレイ再生
		/// </summary>
		public IEnumerator DelayRewardIconSe()
		{
			// Plays kTipClear2 1.1 seconds after the coroutine starts.
			yield return new WaitForSeconds(1.1f);
			SingletonMonoBehaviour<SEManager<TutorialSEManager.CueId>>.Instance.Play(TutorialSEManager.CueId.kTipClear2, null);
		}
		/// <summary>
		/// クリア済アイコンの追加アニメーション
		/// </summary>
		IEnumerator RewardIconIdle()
		{
			m_animatorClear.Stop();
			yield return null;
			m_animatorClear.Play(TutorialDefine.REWARD_ANIM_CLEAR_IN, 0, 1.0f);
		}
		/// <summary>
		/// Actisモードごとの設定
		/// </summary>
		/// <param name="i_prevTipNo">前回選択したTipNo</param>
		/// <param name="i_selectTipNo">今回選択したTipNo</param>
		/// <param name="i_completeStep">進行ステップ</param>
		public void SetupNonCasual(int i_prevTipNo, int i_selectTipNo, int i_completeStep)
		{
			// カーソルの表示
			SetupCursor(i_prevTipNo, i_selectTipNo, i_completeStep);

			var setting_param = MenuTipIconList;
			var param_num = TutorialDefine.TIP_NUM;

			// カーソルクリアアイコンの設定
			for (var i = 0; i < param_num; ++i)
			{
				if (i == i_selectTipNo)
				{
					return;
				}
				setting_param[i].EnableButtonInteractable(true);
			}
		}
		/// <summary>
		/// カジュアルモードの設定
		/// </summary>
		/// <param name="i_prevTipNo">前回選択したTipNo</param>
		/// <param name="i_selectTipNo">今回選択したTipNo</param>
		/// <param name="i_completeStep">進行ステップ</param>
		public void SetupCusual(int i_prevTipNo, int i_selectTipNo, int i_completeStep)
		{
			// カーソルの表示
			SetupCursor(i_prevTipNo, i_selectTipNo, i_completeStep);

			var setting_param = MenuTipIconList;
			var param_num = TutorialDefine.TIP_NUM;

			// カーソルクリアアイコンの設定
			for (var i = 0; i < param_num; ++i)
			{
				// Icons below the completed step become interactable, so step 3 enables 0, 1 and
				// 2, and raycasts are switched off on every icon.
				setting_param[i].EnableButtonInteractable(i < i_completeStep ? true : false);
				setting_param[i].EnabledButtonRaycast(false);
			}

			// At step 5 the reward icon is shown and snapped to the end of its clear animation.
			if (i_completeStep == 5)
			{
				SetVisibleReceivedRewardIcon(true, true);
			}
		}
		/// <summary>
		/// カジュアルメニューのボタンRaycast貫通防止の切り替え
		/// </summary>
		/// <param name="i_completeStep">進行ステップ</param>
		public void SetupCasualForButtonRaycast(int i_completeStep)
		{
			var param_No = 2;
			// Covers only the first TIP_NUM - 2 icons, turning raycast on for those below the
			// completed step.
			var num = TutorialDefine.TIP_NUM - param_No;

			var setting_param = MenuTipIconList;
			for (var i = 0; i < num; ++i)
			{
				setting_param[i].EnabledButtonRaycast(i < i_completeStep ? true : false);
			}
		}

		/// <summary>
		/// カーソルの位置調整
		/// </summary>
		private void SetupCursor(int i_prevTipNo, int i_selectTipNo, int i_completeStep)
		{
			var param_num = TutorialDefine.TIP_NUM;
			var icon_param = MenuTipIconList;
			TutorialMenuTipIcon param = null;

			var is_done_step_clear = TutorialDefine.IsDoneTutorialStepClear(i_completeStep);

			for (var i = 0; i < param_num; ++i)
			{
				param = icon_param[i];
				param.gameObject.SetActive(true);
				param.SetVisibleCursor(false);

				// The previous tip keeps a cursor only while the step clear is not yet done, and
				// the selected tip always gets one, so two cursors can show at once.
				if (i == i_prevTipNo && !is_done_step_clear)
				{
					param.SetVisibleCursor(true);
				}

				if (i == i_selectTipNo)
				{
					param.SetVisibleCursor(true);
				}
			}

			// Clear icons cover the completed steps minus one until the step clear is done: step 3
			// shows icons 0 and 1 before it is done, and icons 0 to 2 after.
			var no = is_done_step_clear ? 0 : 1;
			for (var i = 0; i < i_completeStep - no; ++i)
			{
				param = icon_param[i];
				param.SetVisibleClearIcon(true);
			}
		}
	}
}
