/*
 * Plays the world-introduction text by scrolling its root from the start position to the end
 * position with a DOTween sequence. SetupTouch has to run before TextScrollStart, because it
 * creates the sequence that MoveText appends to and IsPlaying reads. While the text moves, holding
 * the pointer doubles the speed and a double tap skips to the end. Once the scroll ends, a wait
 * delay passes before a release sets End and plays the decide sound.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;

namespace Tutorial
{
	/// <summary>
	/// チュートリアル時に流れる世界観の導入管理
	/// </summary>
	public class TutorialViewOfTheWorldIntroduction : MonoBehaviour
	{
		[Tooltip("テキスト移動時間(秒)")]
		[SerializeField]
		private float m_moveTime = 10.0f;

		[Tooltip("移動開始位置")]
		[SerializeField]
		private Vector3 m_startPosition = default;

		[Tooltip("移動開始終了")]
		[SerializeField]
		private Vector3 m_endPosition = default;

		[Tooltip("テキストルート")]
		[SerializeField]
		private GameObject m_textRoot = null;

		[Tooltip("世界観導入テキスト")]
		[SerializeField]
		private Text m_viewOfTheWorld = null;

		[Tooltip("テキスト表示完了後にタップできるまでの待ち時間(秒)")]
		[SerializeField]
		private float m_waitEnableTapScreenTime = 1.0f;

		[Tooltip("タップしてください")]
		[SerializeField]
		private GameObject m_touchScreenUI = null;

		private Sequence m_sequence = null;

		public bool End
		{
			get; set;
		} = false;

		private bool EnableTouchScreen
		{
			get; set;
		} = false;

		void Start()
		{
			m_textRoot.transform.localPosition = m_startPosition;
			// Start resets the text position and the flags, so a scroll begins from
			// m_startPosition.
			m_viewOfTheWorld.text = TutorialDefine.TEXT_VIEW_OF_THE_WORLD;

			End = false;
			EnableTouchScreen = false;
		}

		public void SetupTouch()
		{
			//タップの判定
			m_sequence = DOTween.Sequence();
			m_sequence.timeScale = 1.0f;

			var upTime = this.UpdateAsObservable().Where(_ => Input.GetMouseButtonDown(0));

			// Taps are grouped into 500 ms windows; two or more taps in one window snap the text
			// to the end, kill the sequence and begin the touch wait.
			upTime
				.Where(_ => IsPlaying()) //まだ文字列が流れてる
				.Buffer(System.TimeSpan.FromMilliseconds(500))
				.Where(tap => tap.Count >= 2)
				.Subscribe(tap =>
				{
					m_textRoot.transform.localPosition = m_endPosition;
					StopCoroutine(MoveText());
					m_sequence.Kill();
					StartCoroutine(WaitEnableTouchScreen());
				});

			//早送り
			upTime
				.Where(_ => IsPlaying()) //まだ文字列が流れてる
				.Subscribe(_ =>
				{
					// A press while scrolling plays the sequence at double speed until the release
					// below sets it back to 1.
					m_sequence.timeScale = 2.0f;
				});
			//早送り解除
			var antiupTime = this.UpdateAsObservable().Where(_ => Input.GetMouseButtonUp(0));
			antiupTime
				.Where(_ => IsPlaying()) //まだ文字列が流れてる
				.Subscribe(_ =>
				{
					m_sequence.timeScale = 1.0f;
				})
				.AddTo(this);

			//表示終了後
			antiupTime
				.Where(_ => !IsPlaying() && EnableTouchScreen)
				.Subscribe(_ =>
				{
					// The End check lets the decide sound play only once, however many releases
					// follow.
					if (!End)
					{
						End = true;
						SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play(General.CommonSEManager.CueId.kDecide, null);
					}
				})
				.AddTo(this);
		}

		public void TextScrollStart()
		{
			StartCoroutine(MoveText());
		}

		public void SetActive(bool isActive)
		{
			gameObject.SetActive(isActive);
		}

		public IEnumerator MoveText()
		{
			// Moves linearly over m_moveTime seconds, 10 by default.
			m_sequence.Append(m_textRoot.transform.DOLocalMove(m_endPosition, m_moveTime).SetEase(Ease.Linear));

			// Polls each frame until the sequence stops, whether it completed or was killed by a
			// skip, then starts the touch wait.
			while (IsPlaying())
			{
				yield return null;
			}

			m_sequence.Kill();
			StartCoroutine(WaitEnableTouchScreen());
		}

		private bool IsPlaying()
		{
			return m_sequence.IsPlaying();
		}

		public IEnumerator WaitEnableTouchScreen()
		{
			SetVisibleTouchScreen(true);
			// The tap prompt shows at once, but taps are only accepted after
			// m_waitEnableTapScreenTime, 1 second by default.
			yield return new WaitForSeconds(m_waitEnableTapScreenTime);
			EnableTouchScreen = true;
		}

		public void SetVisibleTouchScreen(bool i_visible)
		{
			m_touchScreenUI.SetActive(i_visible);
		}
	}
}
