/*
 * A tutorial dialogue window that types text one character at a time and can play a voice cue
 * alongside it. Open resets state and starts an outer coroutine that waits for the open animation,
 * then starts the typewriter. Both handles are kept so that StopTalkCoroutine can cancel either
 * phase. Callers yield on WaitActis or WaitTap, which read a tap flag that OnTap sets and the
 * waits consume.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
	public class TutorialActisWindow : TutorialWindowBase
	{
		private const string EMPTY_STRING = "";

		[SerializeField, Tooltip("文字表示間隔(秒)")]
		private float Delay = 0.05f;        // 通常操作時の1文字の表示にかける時間

		[SerializeField, Tooltip("会話テキスト")]
		private Text m_talk;
		[SerializeField, Tooltip("タップアイコン")]
		private Image m_imageNextTapIcon;

		[SerializeField, Tooltip("タップ用ボタン")] private Button m_btnTap;


		private bool isTap = false;


		private string m_viewText = EMPTY_STRING;
		private bool m_bVisibleTapIcon;
		private bool m_bEndText;    // 会話1回分の終了チェック

		private string[] textList = new string[] { TutorialDefine.TEXT_BATTLE_ACTIS_1, TutorialDefine.TEXT_BATTLE_ACTIS_2, TutorialDefine.TEXT_BATTLE_ACTIS_3, TutorialDefine.TEXT_BATTLE_ACTIS_4 };

		private IEnumerator m_callTalk = null;
		private IEnumerator m_currentTalk = null;
		private TutorialSEManager.CueId m_voiceCueId = TutorialSEManager.CueId.kNone;

		void Start()
		{
			this.gameObject.SetActive(false);
			m_btnTap.gameObject.SetActive(false);
		}

		public void Open(int i_tipIconNo)
		{
			// Indices outside 0 to TIP_SELECT_NUM minus one are ignored. The presets open without
			// voice or tap icon.
			if (i_tipIconNo < 0 || i_tipIconNo >= TutorialDefine.TIP_SELECT_NUM) return;
			Open(textList[i_tipIconNo], TutorialSEManager.CueId.kNone, false);
		}

		public void Open(string i_text, TutorialSEManager.CueId i_cueId = TutorialSEManager.CueId.kNone, bool i_bTextEndTapIcon = true)
		{
			// Must run before m_voiceCueId is overwritten below, so that it stops the previous
			// cue.
			StopVoice();

			StopTalkCoroutine();
			m_talk.text = string.Empty;

			// ロジック進行に必要な管理
			m_viewText = i_text;					// 会話内容
			m_bVisibleTapIcon = i_bTextEndTapIcon;	// テキストボタン表示
			m_bEndText = false;						// 会話終了フラグ
			m_voiceCueId = i_cueId;					// 音声CueID

			// ビューのリセット
			this.gameObject.SetActive(true);
			m_imageNextTapIcon.gameObject.SetActive(false);

			m_callTalk = _Open(i_text);
			StartCoroutine(m_callTalk);
		}

		private IEnumerator _Open(string i_text)
		{
			// The voice starts only after the open animation ends, together with the typing.
			yield return StartCoroutine(WaitForWindowAnimation(OpenFinish));

			// 会話表示
			m_currentTalk = TextWriter(i_text);
			StartCoroutine(m_currentTalk);
			if (m_voiceCueId != TutorialSEManager.CueId.kNone)
			{
				SingletonMonoBehaviour<SEManager<TutorialSEManager.CueId>>.Instance.Play(m_voiceCueId);
			}
		}

		/// <summary>
		/// 閉じる
		/// </summary>
		public virtual void Close()
		{
			if (!this.gameObject.activeInHierarchy) return; // 閉じていたら早期return

			// 会話コルーチンの停止したらウェイトしてから閉じる演出
			StopTalkCoroutine();
			m_animator.Play(TutorialDefine.ACTIS_WINDOW_OUT);
			StartCoroutine(WaitForWindowAnimation(CloseFinish));
		}

		/// <summary>
		/// テキスト文字送り
		/// </summary>
		private IEnumerator TextWriter(string text)
		{
			int len = 0;
			string _text = text;
			var sb = new StringBuilder();

			// Waits one frame, then shows one more character every Delay seconds; for example, 20
			// characters at 0.05 s take about one second.
			yield return null;

			while (len < _text.Length)
			{
				sb.Append(_text.Substring(len, 1));
				m_talk.text = sb.ToString();
				len++;
				yield return new WaitForSeconds(Delay);
			}

			OnTextWriterEnd();

			yield return null;
		}

		public void TextSkip()
		{
			StopTalkCoroutine();
			// Shows the full text at once, while the voice cue keeps playing.
			m_talk.text = m_viewText;
			OnTextWriterEnd();
		}

		private void OnTextWriterEnd()
		{
			m_bEndText = true;
			// The tap icon appears only if Open asked for it.
			m_imageNextTapIcon.gameObject.SetActive(m_bVisibleTapIcon);
		}

		public bool IsEndText()
		{
			return m_bEndText;
		}

		/// <summary>
		/// 操作可能な状態の時にタップしたらテキストスキップ。
		/// 再生しきっている時はタップしても反応させない
		/// </summary>
		public IEnumerator WaitActis()
		{
			m_btnTap.gameObject.SetActive(true);
			// Exits when typing finishes or at the first tap, which completes the text and is
			// cleared here.
			while (!IsEndText())
			{
				if (isTap)
				{
					TextSkip();
					isTap = false;
					break;
				}
				yield return null;
			}
			m_btnTap.gameObject.SetActive(false);
		}

		/// <summary>
		/// 操作可能な状態の時に、ウィンドウをタップしたら進める
		/// </summary>
		public IEnumerator WaitTap()
		{
			m_btnTap.gameObject.SetActive(true);
			while (!isTap)
			{
				yield return null;
			}
			// Clearing the flag means the next wait needs a fresh tap.
			isTap = false;
			m_btnTap.gameObject.SetActive(false);
		}

		/// <summary>タップ通知</summary>
		public void OnTap()
		{
			// Further taps are ignored, and make no sound, until a wait consumes the pending one.
			if (!isTap)
			{
				isTap = true;
				SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play(General.CommonSEManager.CueId.kTouch);
			}
		}

		public void StopVoice()
		{
			// Does nothing when no cue is set or when the cue has already stopped.
			if (m_voiceCueId == TutorialSEManager.CueId.kNone ||
				!SingletonMonoBehaviour<SEManager<TutorialSEManager.CueId>>.Instance.IsPlaying(m_voiceCueId))
			{
				return;
			}

			SingletonMonoBehaviour<SEManager<TutorialSEManager.CueId>>.Instance.Stop(m_voiceCueId);
		}

		private void StopTalkCoroutine()
		{
			// Stops the inner writer, then the outer opener; nulling both makes a repeat call do
			// nothing.
			if (m_currentTalk != null) StopCoroutine(m_currentTalk);
			m_currentTalk = null;

			if (m_callTalk != null) StopCoroutine(m_callTalk);
			m_callTalk = null;
		}
	}
}
