/*
 * Downloads the remaining asset bundles through AssetLoader and shows their progress. Initialize
 * resets the bar, registers DialogOpen through SetAction and opens the dialog. DialogOpen starts
 * the download and updates the text and bar from LoadedAssetCount. On OnCompleteDownloadAll it
 * shows an OK dialog that stores a completion flag in PlayerPrefs. A cancel button asks for
 * confirmation, then disposes the download subscription and closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;
using General;

namespace Option
{
	public class OptionAssetBundleDownloadDefine
	{
		/// <summary>
		/// PlayerPrefs key set to 1 once the player confirms the completion dialog.
		/// </summary>
		public static readonly string CompleteDownloadFlagKey = "COMPLETE_ASSETBUNDLE_DOWNLOAD";
	}

	public class OptionAssetBundleDownloadController : CommonDialogBase
	{
		[Tooltip("プレグレスバー")]
		[SerializeField]
		private Image                  m_progressBar;
		[Tooltip("プログレスカウンターテキスト")]
		[SerializeField]
		private Text                   m_progressCounter;
		[Tooltip("プログレスバーのテキスト")]
		[SerializeField]
		private Text                   m_textDialog;
		[Tooltip("ロードウィンドウ")]
		[SerializeField]
		private GameObject             loadingWindow;
		[Tooltip("ロードアイコン")]
		[SerializeField]
		private GameObject             loadIcon;
		[Tooltip("ロードアイコンが１回転する時間(秒)")]
		[SerializeField]
		private float                  loadIconRotateTime = 4.0f;
		[SerializeField]
		private Button                 cancelButton;
		private CommonDialogSelect     cancelDialog;
		/// <summary>
		/// Subscription returned by LoadOtherAssetBundles; the cancel path disposes it and sets it
		/// to null.
		/// </summary>
		private IDisposable            downloadTask;

		public void Initialize()
		{
			m_progressBar.fillAmount = 0.0f;
			this.SetAction(() => {
				this.DialogOpen();
			}, () => {;});
			this.Open();
		}

		private void DialogOpen()
		{
			SetLoadIcon();
			var assetLoader = AssetLoader.Instance;
			// Subscribe is called with no handlers, so the stream is run only for its effects;
			// progress comes from LoadedAssetCount instead.
			this.downloadTask = assetLoader.LoadOtherAssetBundles().Subscribe();
			var onCount = assetLoader.LoadedAssetCount.Subscribe(count => 
			{
				SetProgressText(count, AssetLoader.Instance.MaxLoadAssetCount);
                SetProgressBar(count, AssetLoader.Instance.MaxLoadAssetCount);
                assetLoader.CheckCompleteDownload(count, false);
            }).AddTo(this);
			var onComplete = assetLoader.OnCompleteDownloadAll.Subscribe(_ =>
			{
				// A cancel prompt that is still showing is closed first, so it does not stay up
				// beside the completion dialog.
				if(null != this.cancelDialog && this.cancelDialog.gameObject.activeSelf)
				{
					this.cancelDialog.Close();
				}
				var CommonDialogOK = CommonDialogManager.Instance.DialogOK;
				this.HideLoadIcon();
				CommonDialogOK.SetInfo(Title.TitleDefine.TEXT_DOWNLOAD_COMPLETE_TITLE, Title.TitleDefine.TEXT_DOWNLOAD_COMPLETE_TEXT);
				CommonDialogOK.SetAction(null, () =>
					{
						PlayerPrefs.SetInt(OptionAssetBundleDownloadDefine.CompleteDownloadFlagKey, 1);
						PlayerPrefs.Save();
						// Closes only if this dialog is still active, since cancel may already
						// have closed it.
						if (this.gameObject.activeSelf)
						{
							this.Close();
						}
					});
				CommonDialogOK.Open(CommonDialogOK.ButtonType.CLOSE);
			}).AddTo(this);
			var onCancel = this.cancelButton.OnClickAsObservable().Subscribe(_ =>
			{
				this.cancelDialog = CommonDialogManager.Instance.DialogSelect;
				this.cancelDialog.SetInfo("ダウンロード中断", "ダウンロードを中断します。\nよろしいですか？\n※中断してもプレイに支障はありません。", 
					TextAnchor.MiddleCenter);
				this.cancelDialog.SetAction(() =>
					{
						;
					},
					() =>
					{
						if (this.cancelDialog.IsYes)
						{
							this.downloadTask.Dispose();
							this.downloadTask = null;
							this.Close();
						}
					});
				this.cancelDialog.Open(CommonDialogSelect.ButtonType.YES_NO);
			}).AddTo(this);
			
			// Take(1) runs the cleanup on the first disable only; because the dialog is reused,
			// each DialogOpen call makes a fresh set of subscriptions and a fresh cleanup.
			this.gameObject.OnDisableAsObservable().Take(1).Subscribe(_ =>
				{
					onCount.Dispose();
					onComplete.Dispose();
					onCancel.Dispose();
				}).AddTo(this);
		}

		public override void Close()
		{
			base.Close();
		}

		/// <summary>
		/// プログレスバーの進捗設定(0 ~ 1)
		/// </summary>
		public void SetProgressBar(int current, int max)
		{
			// Ratio as a float, e.g. 25 of 100 assets gives a fill of 0.25.
			m_progressBar.fillAmount = ((float)current / max);
		}

		public void SetProgressText(int current, int max)
		{
			var percent = ((float)current / max);
			// The "0.0%" format multiplies by 100, so 0.256 shows as "25.6%".
			m_progressCounter.text = percent.ToString("0.0%");
		}

		private void SetLoadIcon()
		{
			loadIcon.gameObject.transform.localRotation = Quaternion.identity;
			// The icon is reset to identity, then turns 360 degrees about Z every
			// loadIconRotateTime seconds, looping forever; Incremental lets each loop continue
			// from the last angle.
			loadIcon.GetComponent<RectTransform>().DORotate(new Vector3(0,0,360), loadIconRotateTime, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
		}

		private void HideLoadIcon()
		{
			if(null != this.loadIcon)
			{
				// DOKill on the transform stops tweens targeting it, which includes the rotation
				// started in SetLoadIcon.
				this.loadIcon.transform.DOKill();
			}
			if(null != this.loadingWindow)
			{
				this.loadingWindow.SetActive(false);
			}
		}
		private void OnDestory()
		{
			this.downloadTask.Dispose();
			this.downloadTask = null;
		}
	}
}
