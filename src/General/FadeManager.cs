/*
 * A full-screen black fade overlay built on a DOTween sequence that animates an Image's alpha.
 * FadeIn and FadeOut kill any running sequence, point the canvas at a camera, block raycasts and
 * start a tween. Each also starts a coroutine that waits for the tween, deactivates the overlay
 * after a fade-in and runs the stored callback. FadeReset and FadeSkip cut a fade short. The query
 * methods report whether the current sequence has ended, whether the screen is clear, and whether
 * the last fade was a fade-in.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

using UnityEngine.UI;
using UnityEngine.Events;

using Friend;

namespace General
{
	public class FadeManager : SingletonMonoBehaviour<FadeManager>
	{
		public enum eFadeType
		{
			FADE_IN,
			FADE_OUT
		}

		[SerializeField]
		[Tooltip("ルートキャンバス")]
		private Canvas rootCanvas;

		private Image FadeImage;

		private Sequence MySequence;

		private UnityAction NextAction;

		private eFadeType FadeType;
		
		void Start()
		{
			rootCanvas.sortingOrder = GameDataManager.CANVAS_SORTING_ORDER_FADE;

			FadeImage = this.GetComponent<Image>();
		}

		protected override void Init() 
		{

			MySequence = null;
			NextAction = null;
		}

		public void SetColor(Color i_color)
		{
			// Only the alpha of the given color is used; RGB is always black.
			FadeImage.color = new Color(0, 0, 0, i_color.a);
		}

		private IEnumerator Fade(eFadeType i_type, float i_duration, UnityAction i_action = null)
		{
			FadeType = i_type;

			// The current sequence is captured first. If a newer fade replaces it while this
			// coroutine waits, the coroutine exits without deactivating or calling back.
			Sequence mySeq = MySequence;

			while(mySeq != null && mySeq.IsPlaying())
			{
				yield return null;
			}

			if(MySequence != null && MySequence != mySeq)
			{
				yield break;
			}

			MySequence = null;

			if(i_type == eFadeType.FADE_IN)
			{
				FadeImage.raycastTarget = false;
				this.gameObject.SetActive(false);
			}

			// NextAction is read here rather than i_action, so a callback already cleared by
			// FadeSkip or FadeReset is not run a second time.
			if(NextAction != null)
			{
				NextAction();
			}
		}

		public void FadeIn(float i_fadeTime, UnityAction i_action = null)
		{
			// Killing without completion leaves the alpha where the old fade stopped, and the new
			// tween starts from there.
			if(MySequence != null)
			{
				MySequence.Kill(false);
				MySequence = null;
			}

			SetCamea();

			FadeImage.raycastTarget = true;

			this.gameObject.SetActive(true);

			float toA = 0.0f;

			NextAction = i_action;

			MySequence = DOTween.Sequence();
			MySequence.Append(FadeImage.DOFade (toA, i_fadeTime));

			StartCoroutine(Fade(eFadeType.FADE_IN, i_fadeTime, i_action));
		}
		
		public void FadeOut(float i_fadeTime, UnityAction i_action = null)
		{
			if(MySequence != null)
			{
				MySequence.Kill(false);
				MySequence = null;
			}

			SetCamea();

			FadeImage.raycastTarget = true;

			this.gameObject.SetActive(true);

			float toB = 1.0f;

			NextAction = i_action;

			MySequence = DOTween.Sequence();
			MySequence.Append(FadeImage.DOFade (toB, i_fadeTime));

			StartCoroutine(Fade(eFadeType.FADE_OUT, i_fadeTime, i_action));
		}

		public bool IsFadeEnd()
		{
			// Having no sequence counts as ended, so the state after Init, or before any fade,
			// reads as finished.
			return MySequence == null || !MySequence.IsPlaying();
		}

		public bool IsFadeClear()
		{
			var color = FadeImage.color;
			// Clear means no running fade and zero alpha; an overlay that stopped half-faded is
			// not clear.
			if (IsFadeEnd() && color.a == 0)
			{
				return true;
			}

			return false;
		}

		public bool IsFadeTypeIn()
		{
			return FadeType == eFadeType.FADE_IN;
		}

		public void FadeReset(bool isFill)
		{
			SetCamea();

			// The tween is killed without completing, and the alpha is then set directly. With 1
			// the overlay stays active and blocks input; with 0 it is hidden.
			if(MySequence != null)
				MySequence.Kill();
			var color = FadeImage.color;
			color.a = isFill ? 1.0f : 0.0f;
			FadeImage.color = color;

			FadeImage.raycastTarget = isFill;
			this.gameObject.SetActive(isFill);

			Init();
		}

		public void FadeSkip(bool isComplete)
		{
			// isComplete jumps the tween to its end value before it is killed. The callback runs
			// here at once, and Init clears it so the waiting coroutine does not call it again.
			if(MySequence != null)
				MySequence.Kill(isComplete);

			if(NextAction != null)
			{
				NextAction();
			}

			Init();
		}

		//フェードコールした時に呼び出し元のカメラが取得できないので
		//フレンドをいじる際によく使われるフレンドカメラを取得
		public void SetCamea()
		{
			// The friend camera takes priority whenever a FriendController is found; otherwise the
			// main camera is used.
			Camera myCamera = Camera.main;
			FriendController friendController = GameObject.FindObjectOfType<FriendController>();
			if(friendController!= null)
			{
				myCamera = friendController.FriendCamera;
			}

			rootCanvas.renderMode = RenderMode.ScreenSpaceCamera;
			rootCanvas.worldCamera = myCamera;
		}
	}
}
