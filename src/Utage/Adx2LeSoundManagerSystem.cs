/*
 * Routes Utage's sound requests to CRI ADX2 playback. Each named stream gets one Adx2Player on a
 * child GameObject of the SoundManager, created on first use and kept in streamTbl. Each sound
 * effect gets its own CriAtomSource child, tracked in seList until LateUpdate destroys it after
 * playback ends. Init must run before any play, stop or query call, because every child is
 * parented to the cached SoundManager transform. AudioClip overloads only log an error, so audio
 * must come as an Adx2AssetFile carrying a cue sheet and cue name, and the save data methods write
 * and read nothing.
 */
using System.IO;
using System.Collections.Generic;
using System;
using UnityEngine;

namespace Utage
{
		/// <summary>
		/// サウンドマネージャーのAdx2LE版
		/// </summary>
		public class Adx2LeSoundManagerSystem : SoundManagerSysytemInterface
		{
				/// セーブデータに含める、ストリーム名のリスト
				List<string> saveStreamNameList = new List<string>();
				/// <summary>セーブデータに含める、ストリーム名のリスト</summary>
				List<string> SaveStreamNameList { get { return saveStreamNameList; } }

				//音管理用
				Dictionary<string, Adx2Player> streamTbl = new Dictionary<string, Adx2Player>();
				//サウンドマネージャー
				SoundManager SoundMangaer { get; set; }

				/// <summary>初期化</summary>
				public Adx2LeSoundManagerSystem(Adx2LeForUtage adx2LeForUtage)
				{
						// Only the settings object is stored here; the transform and SoundManager
						// arrive through Init, so nothing can play until Init has run.
						this.Adx2LeForUtage = adx2LeForUtage;
				}
				//自分を保持しているコンポーネントのTransformをキャッシュ
				Transform CachedTransform { get; set; }

				//コンフィグなどのデータを保持しているAdx2LeForUtage
				Adx2LeForUtage Adx2LeForUtage { get; set; }
				/// <summary>初期化</summary>
				/// <param name="soundMangaer">サウンドマネージャー</param>
				/// <param name="saveStreamNameList">セーブデータに含めるストリーム名リスト</param>
				public void Init(SoundManager soundMangaer,List<string> saveStreamNameList)
				{
						this.SoundMangaer = soundMangaer;
						// Cached because every stream player and sound effect source is created as
						// a child of this transform, and StopSe searches its children by name.
						this.CachedTransform = SoundMangaer.transform;
						// The caller's list is kept by reference, so changes made through either
						// reference are seen by both.
						this.saveStreamNameList = saveStreamNameList;
				}

				/// <summary>
				/// 音の再生
				/// </summary>
				/// <param name="streamName">ストリーム名。同名のストリームに対し、同時に再生できる音が一つになる</param>
				/// <param name="file">再生する音声データ</param>
				/// <param name="volume">音量</param>
				/// <param name="isLoop">ループさせるかどうか</param>
				/// <param name="fadeInTime">フェードイン時間</param>
				/// <param name="fadeOutTime">すでに鳴っている音を止める時のフェードアウト時間</param>
				/// <param name="isReplay">すでに同じ音が鳴っている場合でも再生しなおすかどうか</param>
				/// <param name="callbackMasterVolume">マスターボリュームを取得するコールバック</param>
				public void Play(string streamName, AssetFile file, float volume, bool isLoop, float fadeInTime, float fadeOutTime, bool isReplay,Func<float> callbackMasterVolume)
				{
						// Only the Streaming bit is masked and compared, so flags holding
						// Streaming together with other bits still give true.
						bool isStreaming = (file.LoadFlags & AssetFileLoadFlags.Streaming) == AssetFileLoadFlags.Streaming;
						// The file is expected to be an Adx2AssetFile, since PlaySub reads its cue
						// sheet and cue name directly.
						PlaySub(streamName, file as Adx2AssetFile, volume, isLoop, isStreaming, fadeInTime, fadeOutTime, isReplay, callbackMasterVolume);
				}

				/// <summary>
				/// 音の再生
				/// </summary>
				/// <param name="streamName">ストリーム名。同名のストリームに対し、同時に再生できる音が一つになる</param>
				/// <param name="clip">再生する音声データ</param>
				/// <param name="volume">音量</param>
				/// <param name="isLoop">ループさせるかどうか</param>
				/// <param name="isStreaming">ストリーミングかどうか</param>
				/// <param name="fadeInTime">フェードイン時間</param>
				/// <param name="fadeOutTime">すでに鳴っている音を止める時のフェードアウト時間</param>
				/// <param name="isReplay">すでに同じ音が鳴っている場合でも再生しなおすかどうか</param>
				/// <param name="callbackMasterVolume">マスターボリュームを取得するコールバック</param>
				public void Play(string streamName, AudioClip clip, float volume, bool isLoop, bool isStreaming, float fadeInTime, float fadeOutTime, bool isReplay, Func<float> callbackMasterVolume)
				{
						// 未サポート
						Debug.LogError("AudioClip is not support please use Adx2");
				}
				void PlaySub(string streamName, Adx2AssetFile adx2File, float volume, bool isLoop, bool isStreaming, float fadeInTime, float fadeOutTime, bool isReplay, Func<float> callbackMasterVolume)
				{
						// Looking the stream up first means the first play on a new stream name
						// creates its player.
						Adx2Player player = GetStreamAndCreateIfMissing(streamName);
						// With isReplay false, a request for the cue this stream is already
						// playing is dropped, so the same BGM cue named again keeps playing
						// without restarting; a different cue, or a stream that is fading out, is
						// passed on to the player.
						if (isReplay || !player.IsPlaying(adx2File.CueName))
						{
								player.Play(adx2File.CueSheet, adx2File.CueName, fadeInTime, fadeOutTime, volume, isLoop, isStreaming,callbackMasterVolume);
						}
				}

				/// <summary>
				/// 音の停止
				/// </summary>
				/// <param name="streamName">ストリーム名。同名のストリームに対し、同時に再生できる音が一つになる</param>
				/// <param name="fadeTime">ゆっくり消す場合は、その時間</param>
				public void Stop(string streamName, float fadeTime)
				{
						// Stopping a stream name that was never used still creates an idle player
						// for it.
						Adx2Player player = GetStreamAndCreateIfMissing(streamName);
						player.Stop(fadeTime);
				}



				/// <summary>
				/// 音がなっているかどうか
				/// </summary>
				public bool IsPlaying(string streamName)
				{
						// Checked before the lookup so that no player object is created while the
						// CRI library is not initialized.
						if (!CriWareInitializer.IsInitialized())
						{
								return false;
						}
						Adx2Player player = GetStreamAndCreateIfMissing(streamName);
						return player.IsPlaying();
				}

				/// <summary>
				/// 音がなっているかどうか
				/// </summary>
				public bool IsPlayingLoop(string streamName)
				{
						if (!CriWareInitializer.IsInitialized())
						{
								return false;
						}
						Adx2Player player = GetStreamAndCreateIfMissing(streamName);
						return player.IsPlayingLoop();
				}

				/// <summary>
				/// 再生中サンプル数の取得
				/// </summary>
				public float GetCurrentSamplesVolume(string streamName)
				{
						// The value is the playback position converted to samples by
						// Adx2Player.timeSamples, not a volume level.
						Adx2Player player = GetStreamAndCreateIfMissing(streamName);
						return player.timeSamples;
				}

				/// <summary>
				/// ストリーム音の全ての再生を停止
				/// </summary>
				/// <param name="fadeTime">ゆっくり消す場合は、その時間</param>
				public void StopAll(float fadeTime)
				{
						// Only named streams are stopped; sound effect sources in seList keep
						// playing.
						foreach (Adx2Player player in streamTbl.Values)
						{
								player.Stop(fadeTime);
						}
				}

				/// <summary>
				/// 効果音の再生
				/// </summary>
				/// <param name="file">再生するクリップ</param>
				/// <param name="volume">音量</param>
				/// <param name="playMode">効果音の再生方法 Add追加、Cut止める、Overwrite上書き、Ignore無視</param>
				/// <param name="isLoop">ループさせるかどうか</param>
				/// <param name="label">後から特定キーで止める時の名前</param>
				public void PlaySe(AssetFile file, float volume, string label, SoundPlayMode playMode = SoundPlayMode.Add, bool isLoop = false)
				{
						// A zero or negative volume skips playback entirely, so no source object
						// is created or tracked.
						if (volume <= 0) return;

						Adx2AssetFile adx2AssetFile = file as Adx2AssetFile;
						// Every call creates a new child source named after the cue, so
						// overlapping effects each have their own object.
						CriAtomSource source = PlaySe(adx2AssetFile.CueSheet, adx2AssetFile.CueName, volume, isLoop);
						// Tracked so LateUpdate can destroy the object once it is no longer
						// preparing or playing.
						seList.Add(source);
				}

				/// <summary>
				/// 効果音の再生
				/// </summary>
				/// <param name="clip">再生するクリップ</param>
				/// <param name="volume">音量</param>
				/// <param name="playMode">効果音の再生方法 Add追加、Cut止める、Overwrite上書き、Ignore無視</param>
				/// <param name="isLoop">ループさせるかどうか</param>
				/// <param name="label">後から特定キーで止める時の名前</param>
				public void PlaySe(UnityEngine.AudioClip clip, float volume, string label, SoundPlayMode playMode = SoundPlayMode.Add, bool isLoop = false)
				{
						// 不対応
						Debug.LogError("AudioClip is not support please use Adx2");
				}

				/// <summary>
				/// クリップ名を指定して効果音停止
				/// </summary>
				/// <param name="clipName">クリップ名</param>
				/// <param name="fadeTime">ゆっくり消す場合は、その時間</param>
				public void StopSe(string clipName, float fadeTime)
				{
						// Children are named by cue name in PlaySe, so clipName must be a cue
						// name; only the first child with that name is found and stopped.
						Transform transform = CachedTransform.FindChild(clipName);
						if (transform == null) return;
						CriAtomSource source = transform.GetComponent<CriAtomSource>();
						// The stopped source stays in seList and is destroyed by LateUpdate on a
						// later frame.
						source.Stop();
				}

				/// <summary>
				/// 指定したクリップの効果音が鳴っているかどうか
				/// </summary>
				/// <param name="clip">クリップ</param>
				public bool IsPlayingSe(AudioClip clip)
				{
						// 不対応
						Debug.LogError("AudioClip is not support please use Adx2");
						return false;
				}

				CriAtomSource PlaySe(string cueSheet, string cueName, float volume, bool isLoop)
				{
						// The new GameObject is named by cueName, which is the name StopSe looks
						// up later.
						CriAtomSource source = UtageToolKit.AddChildGameObjectComponent<CriAtomSource>(CachedTransform, cueName);
						source.cueSheet = cueSheet;
						source.cueName = cueName;
						source.volume = volume;
						source.loop = isLoop;
						// All properties are set before Play so the cue starts with the requested
						// volume and loop setting.
						source.Play();
						return source;
				}

				Adx2Player GetStreamAndCreateIfMissing(string name)
				{
						Adx2Player player;
						if (!streamTbl.TryGetValue(name, out player))
						{
								// Each stream gets one child object named after the stream,
								// holding its Adx2Player.
								player = UtageToolKit.AddChildGameObjectComponent<Adx2Player>(CachedTransform, name);
								// Hands over the settings the player reads for debug logging and
								// data-side fade handling; this must happen before the player is
								// used.
								player.Init(Adx2LeForUtage);
								streamTbl.Add(name, player);
						}
						return player;
				}
				public bool IsLoading
				{
						// Always false, so callers never wait on a load from this system.
						get { return false; }
				}
				//効果音のリスト
				List<CriAtomSource> seList = new List<CriAtomSource>();
				/// <summary>
				/// コンフィグのシステム音の調整
				/// </summary>
				/// <param name="name">名前</param>
				/// <param name="volume">音量</param>
				public void ChangeMasterVolume(string name, float volume)
				{
						// Returns without effect before CRI is initialized, or when the settings
						// say to ignore the configuration's master volume.
						if (!CriWareInitializer.IsInitialized())
						{
								return;
						}
						if (Adx2LeForUtage.IgnoreConfigMasterVolume)
						{
								return;
						}
						// The name is passed through as a CRI category name, and the volume is
						// applied to that category.
						CriAtom.SetCategoryVolume(name, volume);
				}

				/// <summary>
				/// 再生が終わった効果音を削除する
				/// </summary>
				public void LateUpdate()
				{
						foreach (var source in seList)
						{
								// Any status other than Prep or Playing counts as finished, so
								// both sources stopped by StopSe and sources that ended on their
								// own are removed.
								if ((source.status != CriAtomSource.Status.Prep) &&
									(source.status != CriAtomSource.Status.Playing))
								{
										seList.Remove(source);
										UnityEngine.Object.Destroy(source.gameObject);
										// Because of this return, at most one finished effect is
										// destroyed per frame; three effects that end together are
										// cleaned up over three frames.
										return;	//リストを削除してるのでreturnする
								}
						}
				}
				/// <summary>
				/// セーブ機能の保存
				/// </summary>
				/// <param name="writer">書き込みData</param>
				public void WriteSaveData(BinaryWriter writer)
				{
				}
				/// <summary>
				/// セーブ機能の読み込み
				/// </summary>
				///<param name="reader">読み込むData</param>
				public void ReadSaveDataBuffer(BinaryReader reader)
				{
				}
		}
}
