/*
 * Plays one stream's cues through a single lazily added CriAtomSource, with volume fades computed
 * by the nested FadeInfo and applied each frame in Update. Play stops any current sound with a
 * fade-out, then a coroutine waits until the source leaves Playing before starting the new cue,
 * fading it in if asked. While a fade-out runs, IsPlaying reports false so the stream counts as
 * free, and Update stops the source when the fade ends. When the settings say fades are built into
 * the data, no program fades run and Stop cuts the sound at once.
 */
using UnityEngine;
using System.Collections;
using System;

namespace Utage
{
		/// <summary>
		/// 各SoundObjectの再生不再生、ボリューム制御など一通り使えるプレイヤー
		/// </summary>
		public class Adx2Player : MonoBehaviour
		{
				//ADX2制御用
				CriAtomSource source;
				CriAtomSource Source
				{
						get
						{
								// The component is added on first access, and every other member
								// reaches the source through this property.
								return this.source ?? (this.source = this.gameObject.AddComponent<CriAtomSource>());
						}
				}


				//状態
				[SerializeField, NotEditable]
				CriAtomSource.Status status;
				CriAtomSource.Status Status { get { return status; } }

				//停止処理中かどうか
				bool isFadeOuting = false;

				//フェード情報
				FadeInfo fadeInfo = new FadeInfo();
				/// <summary>コンフィグなどのデータを保持しているAdx2LeForUtage</summary>
				Adx2LeForUtage Adx2LeForUtage { get; set; }

				//初期化
				internal void Init(Adx2LeForUtage Adx2LeForUtage)
				{
						// Must be called before Update, Play or Stop, which all read these
						// settings.
						this.Adx2LeForUtage = Adx2LeForUtage;
				}


				/// <summary>
				/// 毎フレーム更新
				/// </summary>
				void Update()
				{
						// Copied every frame into the serialized field so the current state shows
						// in the inspector.
						status = this.Source.status;
						// Update returns true while a fade runs, including the frame it finishes,
						// so the final target volume is also applied.
						if (fadeInfo.Update())
						{
								this.Source.volume = fadeInfo.Value;
								// A finished fade-out stops the source; a finished fade-in only
								// leaves the volume at its target.
								if (isFadeOuting && !fadeInfo.Enable)
								{
										if (Adx2LeForUtage.DebugLog)
										{
												Debug.Log(string.Format("Stop {0}", this.Source.cueName));
										}
										this.Source.Stop();
								}
						}
				}

				/// <summary>
				/// 音がなっているかどうか
				/// </summary>
				public bool IsPlaying()
				{
						// A stream that is fading out reports false, so Play and Stop treat it as
						// already stopped.
						if (isFadeOuting)
						{
								return false;
						}
						else
						{
								if (this.Source.status == CriAtomSource.Status.Playing)
								{
										return true;
								}
						}
						return false;
				}

				/// <summary>
				/// ループ再生かどうか
				/// </summary>
				public bool IsPlayingLoop()
				{
						return (IsPlaying() && this.Source.loop);
				}

				internal bool IsPlaying(string cueName)
				{
						// Compares against the cue name last assigned to the source, and a cue
						// that is fading out still gives false.
						return (this.Source.cueName == cueName && IsPlaying());
				}


				/// <summary>
				/// 現在の再生サンプル位置
				/// </summary>
				public float timeSamples
				{
						// Source.time is taken as milliseconds and converted at 44100 samples per
						// second, so 2000 ms gives 88200.
						get { return Source.time / 1000f * 44100; }
				}


				/// <summary>
				/// ピッチを取得・設定
				/// </summary>
				public float pitch
				{
						// Converts the source pitch from cents to a ratio: 1200 cents gives 2,
						// -1200 gives 0.5.
						get { return Mathf.Pow(2f, Source.pitch / 1200); }
						// The inverse conversion: a ratio of 2 sets 1200 cents, a ratio of 1 sets
						// 0.
						set { Source.pitch = 1200 * Mathf.Log(value) / Mathf.Log(2); }
				}

				/// <summary>
				/// 再生する
				/// </summary>
				internal void Play(string cueSheet,string cueName, float fadeInTime, float fadeOutTime, float volume, bool isLoop, bool isStreaming, Func<float> callbackMasterVolume)
				{
						if (Adx2LeForUtage.DebugLog)
						{
								Debug.Log(string.Format("PlayCommand {0} FadeIn:{1} FadeOut{2}", cueName, fadeInTime, fadeOutTime));
						}

						float delay = 0;
						// A sound that is playing is faded out first; the coroutine starts the new
						// cue only after the source leaves Playing.
						if (IsPlaying())
						{
								Stop(fadeOutTime);
								delay = fadeOutTime;
						}

						// Once a stop has begun, any pending CoPlayAfterStop is cancelled, so only
						// the latest play request starts.
						if (isFadeOuting)
						{
								//実行中のコルーチンを止める
								StopAllCoroutines();
						}
						StartCoroutine(CoPlayAfterStop(delay, cueSheet, cueName, fadeInTime, volume, isLoop));
				}

				IEnumerator CoPlayAfterStop(float delay, string cueSheet, string cueName, float fadeInTime, float volume, bool isLoop)
				{
						//鳴っている音が止まるまで待つ
						while (this.Source.status == CriAtomSource.Status.Playing)
						{
								// Waits frame by frame; during a fade-out this lasts until Update
								// stops the source at the end of the fade.
								yield return null;
						}

						//データ側にフェードが含まれる場合は、プログラム側ではフェードしない
						if (Adx2LeForUtage.EnableFadeOnData)
						{
								// Clears the fade-out flag so IsPlaying reports the new cue.
								isFadeOuting = false;
								if (Adx2LeForUtage.DebugLog)
								{
										Debug.Log(string.Format("Play {0} ", cueName));
								}
								Source.loop = isLoop;
								Source.volume = volume;
								Source.cueSheet = cueSheet;
								Source.cueName = cueName;
								Source.Play();
						}
						else
						{
								PlayFadin(cueSheet, cueName, fadeInTime, volume, isLoop);
						}
				}


				void PlayFadin(string cueSheet, string cueName, float fadeTime, float volume, bool isLoop)
				{
						if (Adx2LeForUtage.DebugLog)
						{
								Debug.Log(string.Format("Play {0} FadeIn{1}", this.Source.cueName, fadeTime));
						}
						isFadeOuting = false;
						// CoPlayAfterStop calls this only when EnableFadeOnData is false, so a
						// fade-in runs whenever fadeTime is positive: volume 0.8 over 2 seconds
						// starts at 0 and reaches 0.4 after 1 second.
						if (!Adx2LeForUtage.EnableFadeOnData && fadeTime > 0)
						{
								fadeInfo.Start(0.0f, volume, fadeTime);
								volume = 0;
						}
						Source.loop = isLoop;
						Source.volume = volume;
						Source.cueSheet = cueSheet;
						Source.cueName = cueName;
						Source.Play();
				}

				/// <summary>
				/// 音停止。ノーマル停止と時間をかけてフェードアウトしながら止めるかを選べる
				/// </summary>
				/// <param name="fadeTime">フェードアウトしながら止める時の時間</param>
				internal void Stop(float fadeTime = 0)
				{
						if (Adx2LeForUtage.DebugLog)
						{
								Debug.Log(string.Format("Stop {0} FadeOut{1}", this.Source.cueName, fadeTime));
						}
						// Does nothing if the stream is idle or already fading out, so a second
						// Stop does not restart the fade.
						if (!IsPlaying()) return;

						// Set in both branches so the stream counts as stopped at once, even while
						// a fade is still lowering the volume.
						isFadeOuting = true;
						//データ側にフェードが含まれる場合は、プログラム側ではフェードしない
						if (!Adx2LeForUtage.EnableFadeOnData && fadeTime > 0)
						{
								// Fades from the current volume down to 0; Update stops the source
								// when 0 is reached.
								fadeInfo.Start(this.Source.volume, 0, fadeTime);
						}
						else
						{
								this.Source.Stop();
						}
				}
				/// <summary>
				/// フェードに利用する情報
				/// </summary>
				class FadeInfo
				{
						/// <summary>
						/// フェードを有効化しているかどうか
						/// </summary>
						public bool Enable { get; private set; }

						/// <summary>
						/// フェード開始値
						/// </summary>
						public float From { get; set; }

						/// <summary>
						/// フェード終了値
						/// </summary>
						public float To { get; private set; }

						/// <summary>
						/// フェード開始からの経過時間
						/// </summary>
						public float Time { get; private set; }

						/// <summary>
						/// フェード時間
						/// </summary>
						public float Duration { get; private set; }

						/// <summary>
						/// フェード値
						/// </summary>
						public float Value { get; private set; }

						/// <summary>
						/// フェード起動開始
						/// </summary>
						/// <param name="from">フェード開始値</param>
						/// <param name="to">フェード終了値</param>
						/// <param name="duration">フェードにかかる時間</param>
						public void Start(float from, float to, float duration)
						{
								Enable = true;
								// Value starts at from, so a read before the first Update returns
								// the start volume.
								Value = From = from;
								To = to;
								Duration = duration;
								Time = 0;
						}


						/// <summary>
						/// フェード更新
						/// </summary>
						public bool Update()
						{
								// Returns false when idle so Update leaves the source volume
								// untouched.
								if (!Enable) return false;
								// Elapsed time grows by each frame's deltaTime, so fades follow
								// real frame timing.
								Time += UnityEngine.Time.deltaTime;
								if (Time >= Duration)
								{
										// Snaps to the exact target on the last step, so the fade
										// never stops short of it.
										Value = To;
										Enable = false;
								}
								else
								{
										// Linear interpolation: from 1 to 0 over 2 seconds gives
										// 0.75 after 0.5 seconds.
										Value = Mathf.Lerp(From, To, Time / Duration);
								}
								return true;
						}
				}
		}
}
