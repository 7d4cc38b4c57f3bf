/*
 * Base class for the tutorial windows. A subclass plays its open or close animation and starts
 * WaitForWindowAnimation with OpenFinish or CloseFinish. That coroutine polls layer 0 of the
 * animator until it reports the animation has ended, then runs the given callback. The callbacks
 * in turn call the actions registered through SetActionOpen and SetActionClose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Tutorial
{
	/// <summary>
	/// チュートリアル用ウィンドウの基底クラス
	/// </summary>
	public class TutorialWindowBase : MonoBehaviour
	{
		[SerializeField]
		[Tooltip("開閉アニメーション")]
		protected Animator m_animator;

		/// <summary>
		/// 開ききった後に呼ばれるコールバック
		/// </summary>
		protected UnityAction m_actionOpen = null;
		/// <summary>
		/// 閉じきった後に呼ばれるコールバック
		/// </summary>
		protected UnityAction m_actionClose = null;

		/// <summary>
		/// 開くきった時に呼ぶコールバックの設定
		/// </summary>
		public void SetActionOpen(UnityAction i_open)
		{
			m_actionOpen = i_open;
		}

		/// <summary>
		/// 閉じきった時に呼ぶコールバックの設定
		/// </summary>
		public void SetActionClose(UnityAction i_close)
		{
			m_actionClose = i_close;
		}

		/// <summary>
		/// ウィンドウ開閉アニメーション待ち
		/// </summary>
		protected IEnumerator WaitForWindowAnimation(UnityAction i_Action)
		{
			// Skips a frame so that an animation started this frame is in place before the end
			// check.
			yield return null;

			while (!m_animator.IsAnimationEnd(0))
			{
				yield return null;
			}

			if (i_Action != null)
			{
				i_Action();
				yield break;
			}
		}

		/// <summary>
		/// ウィンドウ開く終了時のコールバック
		/// </summary>
		protected void OpenFinish()
		{
			if (m_actionOpen != null)
			{
				m_actionOpen();
			}
		}

		/// <summary>
		/// ウィンドウ閉じるきった際のコールバック
		/// </summary>
		protected void CloseFinish()
		{
			// Deactivates the window before calling the close action, so the action sees it
			// already hidden.
			gameObject.SetActive(false);

			if (m_actionClose != null)
			{
				m_actionClose();
			}
		}
	}
}
