/*
 * Option panel for non-battle scenes. The close button saves settings, removes the panel's parent,
 * clears the loading flag and fires the scene trigger. The download button asks for confirmation,
 * then opens a download dialog. That dialog is created once under the grandparent and reused;
 * OnDestroy removes it because it sits outside this object's hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using General;

namespace Option
{

	public class NormalOptionController : OptionControllerBase
	{
		[SerializeField]
		private Button       downloadButton;
		[SerializeField]
		private GameObject   downloadPrefab;
		[SerializeField]
		private GameObject   comfirmDialog;
		private GameObject   downloadDialog;

		private void OnDestroy()
		{
			if (this.downloadDialog != null)
			{
				Destroy(this.downloadDialog);
				this.downloadDialog = null;
			}
		}

		public override void Initialize()
		{
			// 閉じるボタン押下時
			this.closeButton.OnClickAsObservable().Subscribe
			(
				_ => 
				{
					EnviromentManager.Instance.Save();
					Destroy(this.transform.parent.gameObject);
					SceneLoadManager.Instance.isLoading = false;
                    CurrentSceneManager.Instance.SetTrigger();
				}
			).AddTo(this);
			this.downloadButton.OnClickAsObservable().Subscribe(_ => 
			{
				// The confirm dialog goes under the grandparent and is made inactive at once; Open
				// is called only after both actions are set, and it is destroyed after either
				// answer.
				var comfirm = this.transform.parent.parent.gameObject.CreateAddChild(this.comfirmDialog, false).GetComponent<CommonDialogSelect>();
				comfirm.gameObject.SetActive(false);
				comfirm.SetAction(() => {}, 
				() => 
				{
					if (comfirm.IsYes)
					{
						// Only one download dialog is ever made; later confirmations call
						// Initialize on the same instance again.
						if (this.downloadDialog == null)
						{
							this.downloadDialog = this.transform.parent.parent.gameObject.CreateAddChild(this.downloadPrefab, false);
							downloadDialog.gameObject.SetActive(false);
						}
						downloadDialog.GetComponent<OptionAssetBundleDownloadController>().Initialize();
					}
					Destroy(comfirm.gameObject);
				});
				comfirm.Open(CommonDialogSelect.ButtonType.DOWNLOAD_CANCEL);
			}).AddTo(this);

			// The base Initialize runs after this class's handlers are subscribed.
			base.Initialize();
		}
	}
}
