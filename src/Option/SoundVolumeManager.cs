/*
 * Runs an options panel of five volume sliders. Start copies the stored volumes into the sliders
 * and then subscribes to slider and button events, so every slider change goes straight to a CRI
 * Atom category, scaled by the master slider, before anything is saved. Save writes the slider
 * values back to EnviromentManager and persists them; the OK and default buttons call it and
 * destroy the parent object, while close asks for confirmation when isChanged is set. Pressing the
 * movie slider plays a preview cue and fades BGM down, and releasing it fades the preview out and
 * BGM back in, using DOTween ramps.
 */
using DG.Tweening;
using UniRx;
using UniRx.Triggers;

namespace Option
{
	public class SoundVolumeManager : UnityEngine.MonoBehaviour
	{
		[UnityEngine.SerializeField] UnityEngine.UI.Slider masterVolumeSlider = null;
		[UnityEngine.SerializeField] UnityEngine.UI.Slider bgmVolumeSlider = null;
		[UnityEngine.SerializeField] UnityEngine.UI.Slider seVolumeSlider = null;
		[UnityEngine.SerializeField] UnityEngine.UI.Slider voiceVolumeSlider = null;
		[UnityEngine.SerializeField] UnityEngine.UI.Slider movieVolumeSlider = null;

		[UnityEngine.SerializeField] UnityEngine.UI.Button okButton = null;
		[UnityEngine.SerializeField] UnityEngine.UI.Button defaultButton = null;
		[UnityEngine.SerializeField] UnityEngine.UI.Button closeButton = null;

		/// <summary>
		/// Seconds for the BGM fades and the movie fade-out around a movie-slider drag; the movie
		/// fade-in uses a fixed 0.1 seconds instead.
		/// </summary>
		[UnityEngine.SerializeField] float clossFadeTime = 0.5f;

		/// <summary>
		/// Set by every slider change and by the default button; cleared by OK after saving and at
		/// the end of Start, and read by close to decide whether to ask first.
		/// </summary>
		private bool isChanged = false;

		public bool IsChanged { get { return isChanged; } }

		/// <summary>
		/// Set by the default button right before it moves the movie slider, so that slider's
		/// change handler skips the MOVIE category once; the handler clears it again.
		/// </summary>
		private bool IsChangeDefaultMovieVolume { get; set; }

		private void Start()
		{
			// 値セット
			masterVolumeSlider.value = EnviromentManager.Instance.MasterVolume;
			bgmVolumeSlider.value = EnviromentManager.Instance.BgmVolume;
			seVolumeSlider.value = EnviromentManager.Instance.SeVolume;
			voiceVolumeSlider.value = EnviromentManager.Instance.VoiceVolume;
			movieVolumeSlider.value = EnviromentManager.Instance.MovieVolume;

			// 値が変化したときの処理
			this.masterVolumeSlider.OnValueChangedAsObservable()
				.Subscribe(_ =>
				{
					// Master scales every category through GetVolume, so the other categories are
					// reapplied here, e.g. master 0.5 and SE slider 0.8 give SE 0.4; MOVIE is not
					// reapplied on a master change.
					isChanged = true;
					CriAtom.SetCategoryVolume("SE", GetVolume(seVolumeSlider.value));
					CriAtom.SetCategoryVolume("BGM", GetVolume(bgmVolumeSlider.value));
					CriAtom.SetCategoryVolume("VOICE", GetVolume(voiceVolumeSlider.value));
					CriAtom.SetCategoryVolume("TOUCH_VOICE", GetVolume(voiceVolumeSlider.value));
				})
				.AddTo(this);
			this.bgmVolumeSlider.OnValueChangedAsObservable()
				.Subscribe(_ =>
				{
					isChanged = true;
					CriAtom.SetCategoryVolume("BGM", GetVolume(bgmVolumeSlider.value));
				})
				.AddTo(this);
			this.seVolumeSlider.OnValueChangedAsObservable()
				.Subscribe(_ =>
				{
					isChanged = true;
					CriAtom.SetCategoryVolume("SE", GetVolume(seVolumeSlider.value));
				})
				.AddTo(this);
			// On release, plays a common decide cue as a sample of the new setting.
			this.seVolumeSlider.OnPointerUpAsObservable()
				.Subscribe(_ => { SEManager<General.CommonSEManager.CueId>.Instance.Play(General.CommonSEManager.CueId.kDecide); })
				.AddTo(this);
			this.voiceVolumeSlider.OnValueChangedAsObservable()
				.Subscribe(_ =>
				{
					isChanged = true;
					CriAtom.SetCategoryVolume("VOICE", GetVolume(voiceVolumeSlider.value));
					CriAtom.SetCategoryVolume("TOUCH_VOICE", GetVolume(voiceVolumeSlider.value));
				})
				.AddTo(this);
			this.voiceVolumeSlider.OnPointerUpAsObservable()
				.Subscribe(_ => { SEManager<OptionSEManager.CueId>.Instance.Play(OptionSEManager.CueId.kVoiceSetting); })
				.AddTo(this);

			// Press and release pair up: press starts the preview cue and ducks BGM, release fades
			// the preview out and restores BGM.
			this.movieVolumeSlider.OnPointerDownAsObservable()
				.Subscribe(_ => { this.StartCoroutine(MovieSettingInClossFade()); })
				.AddTo(this);

			this.movieVolumeSlider.OnValueChangedAsObservable()
				.Subscribe(v => 
				{ 
					// When the default button set the flag, the MOVIE category is left alone for
					// this one change, but isChanged is still set and the flag is cleared.
					if (!IsChangeDefaultMovieVolume)
					{
						CriAtom.SetCategoryVolume("MOVIE", GetVolume(v));
					}
					isChanged = true;
					IsChangeDefaultMovieVolume = false;
				})
				.AddTo(this);
			this.movieVolumeSlider.OnPointerUpAsObservable()
				.Subscribe(_ => { this.StartCoroutine(MovieSettingOutClossFade()); })
				.AddTo(this);

			// ボタン処理系
			this.okButton.OnClickAsObservable()
				.Subscribe(_ =>
				{
					Save();
					isChanged = false;
					Destroy(this.transform.parent.gameObject);

					// The preview cue started by a movie-slider press is only faded to silence on
					// release, so it is stopped here when the panel closes.
					SEManager<OptionSEManager.CueId>.Instance.Stop(OptionSEManager.CueId.kMovieSetting);
				})
				.AddTo(this);
			this.defaultButton.OnClickAsObservable()
				.Subscribe(_ =>
				{
					// Each assignment fires that slider's change handler, so the categories update
					// at once before Save stores the 1.0 values.
					isChanged = true;
					masterVolumeSlider.value = 1.0f;
					bgmVolumeSlider.value = 1.0f;
					seVolumeSlider.value = 1.0f;
					voiceVolumeSlider.value = 1.0f;
					IsChangeDefaultMovieVolume = true;
					movieVolumeSlider.value = 1.0f;
					Save();
					Destroy(this.transform.parent.gameObject);

					SEManager<OptionSEManager.CueId>.Instance.Stop(OptionSEManager.CueId.kMovieSetting);
				})
				.AddTo(this);
			this.closeButton.OnClickAsObservable()
				.Subscribe(_ =>
				{
					// With unsaved changes, a yes/no dialog is shown; Yes calls
					// EnviromentManager.SetVolume and destroys the panel without calling Save, and
					// No leaves the panel open.
					if (IsChanged)
					{
						var dialog = General.CommonDialogManager.Instance.DialogSelect;
						dialog.SetAction(null, () => 
						{ 
							if (dialog.IsYes)
							{
								EnviromentManager.Instance.SetVolume();
								Destroy(this.transform.parent.gameObject);
							}
						});
						dialog.SetInfo(string.Empty, "設定の変更が保存されていません\nウィンドウを閉じてもよろしいですか？", UnityEngine.TextAnchor.MiddleCenter);
						dialog.Open(General.CommonDialogSelect.ButtonType.YES_NO);
					}
					else
					{
						Destroy(this.transform.parent.gameObject);
					}

					SEManager<OptionSEManager.CueId>.Instance.Stop(OptionSEManager.CueId.kMovieSetting);
				})
				.AddTo(this);
				
			// UniRx's slider OnValueChangedAsObservable emits the current value on subscribe, so
			// each handler above has already run once and set isChanged; clearing it here makes an
			// untouched panel count as unchanged.
			isChanged = false;
		}


		/// <summary>
		/// Starts tweens and ends at once. MOVIE is zeroed before the preview starts, then ramps to
		/// the slider level over 0.1 s while BGM fades to zero; OnComplete reapplies the slider's
		/// current level in case it moved meanwhile, e.g. master 0.5 and movie 0.8 end at 0.4.
		/// </summary>
		private System.Collections.IEnumerator MovieSettingInClossFade()
		{
			CriAtom.SetCategoryVolume("MOVIE", GetVolume(0f));
			// 試聴用に再生
			SEManager<OptionSEManager.CueId>.Instance.PlayIfStop(OptionSEManager.CueId.kMovieSetting);
			DOTween.To(f => { CriAtom.SetCategoryVolume("BGM", GetVolume(f)); }, bgmVolumeSlider.value, 0f, clossFadeTime);
			DOTween.To(f => { CriAtom.SetCategoryVolume("MOVIE", GetVolume(f)); }, 0f, movieVolumeSlider.value, 0.1f).OnComplete(() => CriAtom.SetCategoryVolume("MOVIE", GetVolume(movieVolumeSlider.value)));
			yield break;
		}
		private System.Collections.IEnumerator MovieSettingOutClossFade()
		{
			// BGM restarts its ramp from zero up to its slider level, whatever level the fade-in
			// had reached.
			DOTween.To(f => { CriAtom.SetCategoryVolume("MOVIE", GetVolume(f)); }, movieVolumeSlider.value, 0f, clossFadeTime);
			DOTween.To(f => { CriAtom.SetCategoryVolume("BGM", GetVolume(f)); }, 0f, bgmVolumeSlider.value, clossFadeTime);
			yield break;
		}

		/// <summary>
		/// Tween and slider values are pre-master; e.g. 0.6 with master 0.5 gives 0.3.
		/// </summary>
		private float GetVolume(float origin)
		{
			return origin * masterVolumeSlider.value;
		}
		/// <summary>
		/// Copies all five slider values into EnviromentManager before calling its Save; isChanged
		/// is left for callers to clear.
		/// </summary>
		public void Save()
		{
			EnviromentManager.Instance.MasterVolume = masterVolumeSlider.value;
			EnviromentManager.Instance.BgmVolume = bgmVolumeSlider.value;
			EnviromentManager.Instance.SeVolume = seVolumeSlider.value;
			EnviromentManager.Instance.VoiceVolume = voiceVolumeSlider.value;
			EnviromentManager.Instance.MovieVolume = movieVolumeSlider.value;
			EnviromentManager.Instance.Save();
		}
	}

}
