/*
 * Checks whether the title screen's asset bundles need downloading and runs the download with a
 * progress dialog. AssetBundleDownload waits for the loader to report a server version, then calls
 * the success callback directly or asks the user to confirm a download. The three callbacks it
 * receives are kept in fields and run later from dialog close actions, one for each outcome. While
 * the download dialog is open, tips rotate on a timer or on a tap, and progress counts from the
 * loader are pushed into the dialog. When the loader reports completion, the version is saved and
 * the dialog closes; its close action then shows the completion message.
 */
using System;
using UnityEngine;
using System.Collections;
using UniRx;
using UniRx.Triggers;
using General;
using UnityEngine.Events;

namespace Title
{
	/// <summary>
	/// タイトルのアセットダウンロードコントローラ
	/// </summary>
	public class TitleAssetDownloadController : MonoBehaviour
	{
		#region private property

		/// <summary>
		/// Tips are shown by index m_currentTipsIndex when the dialog opens, so the array needs at
		/// least one entry.
		/// </summary>
		[Tooltip("チップスデータ")]
		[SerializeField]
		private Tips.Data[] m_tipsDataList;

		/// <summary>
		/// Seconds between automatic tip changes; a tap also resets the countdown to this value.
		/// </summary>
		[Tooltip("Tips切り替え時間")]
		[SerializeField]
		private float m_changeTipsTime = 10;

		private DialogDownload m_downloadDialog;

		/// <summary>
		/// Set on each AssetBundleDownload call and invoked later from dialog handlers, not from
		/// the coroutine itself.
		/// </summary>
		private UnityAction m_actionSuccess;
		private UnityAction m_actionCancel;
		private UnityAction m_actionError;

		/// <summary>
		/// Held so the download counter and the tip rotation can be disposed once they are no
		/// longer needed.
		/// </summary>
		private IDisposable m_dlCount;
		private IDisposable m_tap;
		private IDisposable m_timer;

		private int m_currentTipsIndex;
		/// <summary>
		/// Countdown in seconds, decremented by Time.deltaTime in ChangeTipsTimer.
		/// </summary>
		private float m_changeTipsTimer;

		#endregion

		/// <summary>
		/// アセットバンドルの存在チェック・ダウンロード
		/// </summary>
		/// <returns>The bundle download.</returns>
		/// <param name="i_actionCancel">アクション</param>
		/// <param name="i_actionSuccess">アクション</param>
		public IEnumerator AssetBundleDownload(UnityAction i_actionCancel, UnityAction i_actionSuccess, UnityAction i_actionError)
		{
			// Fetched from the UiTitleManager on the same GameObject on the first call, then
			// reused.
			if(m_downloadDialog == null)
				m_downloadDialog = gameObject.GetComponent<UiTitleManager>().GetDialogDownload();

			m_actionCancel = i_actionCancel;
			m_actionSuccess = i_actionSuccess;
			m_actionError = i_actionError;

			SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);

			Exception error = null;

			// アセットローダ初期化
			var loader = SingletonMonoBehaviour<AssetLoader>.Instance;
			// An empty Subscribe starts the initialization; AddTo ends the subscription with this
			// component.
			loader.Initialize().Subscribe().AddTo(this);

			// ローダのエラー受け取り
			loader.OnDownloadError.Subscribe(_ =>
				{
					// The exception carries no detail; only its being non-null matters, since it
					// ends the wait loop below.
					error = new Exception();
				}).AddTo(this);

			// バージョン取得まで待機
			while(string.IsNullOrEmpty(loader.CurrentVersion) && error == null)
			{
				// Polls once per frame until a version string arrives or an error is recorded.
				yield return null;
			}

			SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();

			// エラー確認
			if (error != null)
			{
				var dialogOk = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogOK;
				// Closing the OK dialog runs the caller's error callback.
				dialogOk.SetAction(null, m_actionError);
				dialogOk.SetInfo(TitleDefine.TEXT_ERROR_DOWNLOAD_TITLE, TitleDefine.TEXT_ERROR_DOWNLOAD_TEXT);
				dialogOk.Open(CommonDialogOK.ButtonType.CLOSE);
				yield break;
			}

			// アセットバンドルが以前にダウンロードされていたら
			if(PlayerPrefs.HasKey(TitleDefine.KEY_ASSET_BUNDLE_VERSION))
			{
				// ロードされたアセットバンドルデータのバージョンが古かったら
				Debug.Log("差分DL");
				// The stored and server versions are compared part by part as integers, so a
				// string such as "1.10" counts as higher than "1.9"; a version part that
				// int.Parse cannot read throws and ends this coroutine.
				var localVersion = TitleDefine.GetAssetBundleVersion();
				var serverVersion = loader.CurrentVersion;
				// A reload also happens when the loader reports a lost file, even if the versions
				// match. For example, server "1.2.0" against local "1.2" compares equal, so only
				// HasLostFile can trigger the download.
				if (CompareVersion(serverVersion, localVersion) > 0 || SingletonMonoBehaviour<AssetLoader>.Instance.HasLostFile)
				{
					// ロード済みのバンドルをアンロードする
					SingletonMonoBehaviour<LoadingWindowManager>.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);
					// Bundle unloading is awaited before the saved version and the completion flag
					// are cleared.
					yield return StartCoroutine(SingletonMonoBehaviour<AssetLoader>.Instance.RemoveAllAssetBundles());

					// ローカルのバンドルデータを削除
					TitleDefine.DeleteAssetBundleVersion();

					if(PlayerPrefs.HasKey(Option.OptionAssetBundleDownloadDefine.CompleteDownloadFlagKey))
						PlayerPrefs.DeleteKey(Option.OptionAssetBundleDownloadDefine.CompleteDownloadFlagKey);

					// シーンロードマネージャのデータを初期化する
					SceneLoadManager.Instance.SetDefault();

					SingletonMonoBehaviour<LoadingWindowManager>.Instance.Close();

					// The first-time download path is reused here, because the local data has just
					// been cleared.
					DisplayAssetBundleDownload(OnOpenedDialogFirstTimeDownload);
				}
				else
				{
					// ダウンロードを実行せずに次に進む
					m_actionSuccess();
				}
			}
			else
			{
				Debug.Log("初回DL");
				DisplayAssetBundleDownload(OnOpenedDialogFirstTimeDownload);
			}
		}

		/// <summary>
		/// Returns a positive, zero or negative result, and treats missing parts as 0. For example,
		/// "2" against "2.0.0" gives 0, and "1.3" against "1.2.9" stops at the second part and
		/// gives a positive result.
		/// </summary>
		private static int CompareVersion(string i_a, string i_b)
		{
			var a = i_a.Split('.');
			var b = i_b.Split('.');
			for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
			{
				int x = i < a.Length ? int.Parse(a[i]) : 0;
				int y = i < b.Length ? int.Parse(b[i]) : 0;
				if (x != y)
					return x.CompareTo(y);
			}
			return 0;
		}

		private void DisplayAssetBundleDownload(UnityAction i_openedDialogDownload)
		{
			var dialogSelect = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogSelect;
			dialogSelect.SetInfo(TitleDefine.TEXT_DOWNLOAD_CONFIRM_TITLE, TitleDefine.TEXT_DOWNLOAD_CONFIRM_TEXT, TextAnchor.MiddleCenter);
			// The close action reads IsYes from the same singleton dialog to tell the download
			// button from the cancel button.
			dialogSelect.SetAction(null, () =>
					{
						var dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogSelect;
						if (dialog.IsYes)
						{
							// はい
							m_downloadDialog.SetAnnounceText(TitleDefine.TEXT_ASSET_BUNDLE_DOWNLOAD);
							// The first action runs once the download dialog has opened and starts
							// the download; the second runs when it closes.
							m_downloadDialog.SetAction(i_openedDialogDownload, OnFinishedDownload);
							m_downloadDialog.Open(m_tipsDataList[m_currentTipsIndex]);
						}
						else
						{
							// いいえ
							m_actionCancel();
						}
					});
			dialogSelect.Open(CommonDialogSelect.ButtonType.DOWNLOAD_CANCEL);
		}

		/// <summary>
		/// ダウンロードダイアログが開いた時
		/// </summary>
		private void OnOpenedDialogFirstTimeDownload()
		{
			_CommonOpenedDialogOpend();

			var loader = SingletonMonoBehaviour<AssetLoader>.Instance;

			// The per-item handler is empty. The completion handler starts the sound data download
			// only after the minimum bundles have finished.
			var downloadBundleTask = loader.LoadMinAssetBundles().Take(1).Subscribe(_ =>
			{
			}, () =>
				{
					// サウンドデータ初回のみパックされているデータのDL
					var soundTask = loader.FirstSoundDataDownload().ToObservable().Take(1).Subscribe().AddTo(this);

					// If a download error is reported, the sound download subscription is
					// cancelled.
					loader.OnDownloadError.Subscribe(_ =>
						{
							soundTask.Dispose();
						}).AddTo(this);
				});

			// ロード数の更新
			var countTask = loader.LoadedAssetCount.Subscribe(countVal =>
				{
					m_downloadDialog.SetProgressText(countVal, loader.MaxLoadAssetCount);
					m_downloadDialog.SetProgressBar(countVal, loader.MaxLoadAssetCount);
					// Passing true marks this as the first-time check. Completion is then
					// announced through OnCompleteDownloadAll rather than returned here.
					loader.CheckCompleteDownload(countVal, true);
				}).AddTo(this);

			// DL完了の通知
			var noticeTask = loader.OnCompleteDownloadAll.Subscribe(_ =>
				{
					StartCoroutine(OnComleteDownload());
				}).AddTo(this);

			// On error, the bundle load, the progress updates and the completion listener are all
			// cancelled, so the dialog stops changing.
			loader.OnDownloadError.Subscribe(_ =>
				{
					downloadBundleTask.Dispose();
					countTask.Dispose();
					noticeTask.Dispose();
				}).AddTo(this);
		}

		/// <summary>
		/// ダウンロードダイアログが開いた時
		/// </summary>
		private void OnOpenedDialogDownload()
		{
			_CommonOpenedDialogOpend();

			var loader = SingletonMonoBehaviour<AssetLoader>.Instance;

			// The update list is fetched first; only after that does the bundle update coroutine
			// start, along with a per-frame progress poll.
			var downloadTask = Observable.FromCoroutine(()=>loader.DownLoadUpdateAssetList()).Subscribe(_ =>
				{
					m_downloadDialog.SetProgressText(loader.LoadedAssetCount.Value, loader.MaxLoadAssetCount);
					m_downloadDialog.SetProgressBar(loader.LoadedAssetCount.Value, loader.MaxLoadAssetCount);
					StartCoroutine(loader.AssetBudleUpdate());
					m_dlCount = Observable.FromCoroutine(()=>OnAssetBundleCount()).Subscribe();
				});

			var noticeTask = loader.OnCompleteDownloadAll.Subscribe(_ =>
				{
					// The per-frame poll is stopped before the completion steps run.
					m_dlCount.Dispose();
					StartCoroutine(OnComleteDownload());
				}).AddTo(this);

			loader.OnDownloadError.Subscribe(_ =>
				{
					downloadTask.Dispose();
					StopCoroutine(loader.AssetBudleUpdate());
					m_dlCount.Dispose();
					noticeTask.Dispose();
				}).AddTo(this);
		}

		/// <summary>
		/// Shared setup for both download paths: it keeps the screen awake and starts tip rotation
		/// by tap and by timer. OnFinishedDownload disposes both m_tap and m_timer.
		/// </summary>
		private void _CommonOpenedDialogOpend()
		{
			// スリープ停止
			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			// タップ時のチップス変更
			m_tap = this.UpdateAsObservable()
				.Where(_ => Input.GetMouseButtonUp(0))
				.Subscribe(_ =>
					{
						// Resetting the countdown keeps an automatic change from following right
						// after a tap.
						m_changeTipsTimer = m_changeTipsTime;
						NextTipsIndex();
						m_downloadDialog.SetTips(m_tipsDataList[m_currentTipsIndex]);
					}).AddTo(this);

			// 自動切り替え
			m_timer = Observable.FromCoroutine(ChangeTipsTimer).Subscribe().AddTo(this);
		}

		/// <summary>
		/// ダウンロード数管理
		/// </summary>
		/// <returns>The asset bundle count.</returns>
		private IEnumerator OnAssetBundleCount()
		{
			var loader = SingletonMonoBehaviour<AssetLoader>.Instance;
			while(true)
			{
				m_downloadDialog.SetProgressText(loader.LoadedAssetCount.Value, loader.MaxLoadAssetCount);
				m_downloadDialog.SetProgressBar(loader.LoadedAssetCount.Value, loader.MaxLoadAssetCount);
				// false here, unlike the first-time path, which passes true.
				loader.CheckCompleteDownload(loader.LoadedAssetCount.Value, false);
				yield return null;
			}
		}

		/// <summary>
		/// アセットバンドルのダウンロードが終了しているか
		/// </summary>
		/// <returns>The comlete download.</returns>
		private IEnumerator OnComleteDownload()
		{
			var loader = SingletonMonoBehaviour<AssetLoader>.Instance;
			m_downloadDialog.SetProgressText(loader.LoadedAssetCount.Value, loader.MaxLoadAssetCount);
			m_downloadDialog.SetProgressBar(loader.LoadedAssetCount.Value, loader.MaxLoadAssetCount);

			// Waits half a second after showing the final count, then warms shaders, saves the
			// version and closes the dialog.
			yield return new WaitForSeconds(0.5f);

			Shader.WarmupAllShaders();

			// バージョンを保存
			TitleDefine.SaveAssetBundleVersion(loader.CurrentVersion);

			// スリープ設定リセット
			Screen.sleepTimeout = SleepTimeout.SystemSetting;

			// ダイアログを閉じる
			m_downloadDialog.Close();
		}

		/// <summary>
		/// ダウンロードが終了した時
		/// </summary>
		private void OnFinishedDownload()
		{
			// These subscriptions are created in _CommonOpenedDialogOpend when the dialog opens.
			m_tap.Dispose();
			m_timer.Dispose();

			var dialogOk = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogOK;
			dialogOk.SetInfo(TitleDefine.TEXT_DOWNLOAD_COMPLETE_TITLE, TitleDefine.TEXT_DOWNLOAD_COMPLETE_TEXT);
			// Closing the completion dialog runs the caller's success callback.
			dialogOk.SetAction(null, m_actionSuccess);
			dialogOk.Open(CommonDialogOK.ButtonType.CLOSE);
		}

		/// <summary>
		/// Tipsの自動切り替え
		/// </summary>
		/// <returns></returns>
		public IEnumerator ChangeTipsTimer()
		{
			m_changeTipsTimer = m_changeTipsTime;
			while(true)
			{
				m_changeTipsTimer -= Time.deltaTime;
				// With m_changeTipsTime at 10, the tip advances once about 10 seconds of frame
				// time have accumulated, and the countdown restarts at 10.
				if(m_changeTipsTimer <= 0)
				{
					m_changeTipsTimer = m_changeTipsTime;
					NextTipsIndex();
					m_downloadDialog.SetTips(m_tipsDataList[m_currentTipsIndex]);
				}
				yield return null;
			}
		}

		/// <summary>
		/// 次のIndexを取得(チップス)
		/// </summary>
		public void NextTipsIndex()
		{
			int count = m_tipsDataList.Length;
			// The index wraps around; with three tips it goes 2 → 3 → 0.
			m_currentTipsIndex++;
			if(m_currentTipsIndex >= count)
			{
				m_currentTipsIndex = 0;
			}
		}
	}
}
