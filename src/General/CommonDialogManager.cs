/*
 * Builds every shared dialog once at startup as a hidden child of its own canvas, exposes each one
 * through a property, and reports whether any of them is showing. Dialogs call SetCamea from their
 * Open so the canvas renders through the current camera and sits above a running fade.
 * SetSortingOrder lets callers set the layer directly.
 */
using UnityEngine;
using System.Linq;
using Mission;
using Friend;

namespace General
{
	public class CommonDialogManager : SingletonMonoBehaviour<CommonDialogManager>
	{
		/// <summary>
		/// Filled in Start; null until then.
		/// </summary>
		public CommonDialogOK DialogOK { get; set; }
		
		public CommonDialogSelect DialogSelect { get; set; }
		
		public MissionDialogController DialogMission { get; set; }
		
		public CommonDialogAnnouncement DialogAnnouncement { get; set; }
		
		public CommonDialogReward DialogReward { get; set; }

		public CommonDialogInputOK DialogInputOK { get; set; }
		
		public CommonDialogInputSelect DialogInputSelect { get; set; }
		
		public DialogInheritanceController DialogInheritance { get; set; }

		public DialogRegistrationController DialogRegistration { get; set; }

		public CommonDialogRegistrationConfirm DialogRegistrationConfirm { get; set; }

		public CommonDialogConfirmInherit DialogInheritanceConfirm { get; set; }

		public CommonDialogNoticePackOpen DialogNoticePackOpen { get; set; }

		public CommonDialogDisconnect DialogDisconnect { get; set; }

		public CommonDialogReview DialogReview { get; set; }

		public WebViewHeaderController WebViewHeader { get; set; }

		[SerializeField, Tooltip("OKダイアログ")]
		private GameObject dialogOK;
		[SerializeField, Tooltip("確認ダイアログ")]
		private GameObject dialogSelect;
		[SerializeField, Tooltip("ミッションウィンドウ")]
		private GameObject dialogMission;
		[SerializeField, Tooltip("告知ダイアログ")]
		private GameObject dialogAnnouncement;
		[SerializeField, Tooltip("報酬ダイアログ")]
		private GameObject dialogReward;
		[SerializeField, Tooltip("OK入力ダイアログ")]
		private GameObject dialogInputOK;
		[SerializeField, Tooltip("入力ダイアログ")]
		private GameObject dialogInputSelect;
		[SerializeField, Tooltip("引き継ぎダイアログ")]
		private GameObject dialogInheritance;
		[SerializeField, Tooltip("登録ダイアログ")]
		private GameObject dialogRegistration;
		[SerializeField, Tooltip("登録確認ダイアログ")]
		private GameObject dialogRegistrationConfirm;
		[SerializeField, Tooltip("引き継ぎ確認ダイアログ")]
		private GameObject dialogInheritanceConfirm;
		[SerializeField, Tooltip("パック開封結果ダイアログ")]
		private GameObject dialogNoticePackOpen;
		[SerializeField, Tooltip("切断通知ダイアログ(Actis付き)")]
		private GameObject dialogDisconnect;

		[SerializeField, Tooltip("レビュー誘導")]
		GameObject dialogReview;

		[SerializeField, Tooltip("ウェブビューヘッダー")]
		private GameObject webViewHeader;

		[SerializeField, Tooltip("ルートキャンバス")]
		private Canvas rootCanvas;

		/// <summary>
		/// サブウィンドウのリスト
		/// </summary>
		System.Collections.Generic.List<CommonDialogBase> SubWindows;

		/// <summary>
		/// Relies on SubWindows, so it can only be read after Start has run. The mission dialog and
		/// the web view header are tested on their own in addition to the list.
		/// </summary>
		public bool IsOpenAnyDialog 
		{
			get 
			{
				// True once any listed dialog is active in the hierarchy, which also requires its
				// parents to be active.
				return SubWindows.Where( x => x.gameObject.activeInHierarchy ).Count() > 0 ||
					( DialogMission != null && DialogMission.gameObject.activeInHierarchy ) ||
						(WebViewHeader != null && WebViewHeader.gameObject.activeInHierarchy);
			}
		}
		
		/// <summary>
		/// Sets the base order before any dialog opens. Later SetCamea calls raise it to the error
		/// order while a fade is in progress.
		/// </summary>
		void Start () 
		{
			// 表示順設定
			rootCanvas.sortingOrder = GameDataManager.CANVAS_SORTING_ORDER_DIALOG;

			// Each dialog is created under this object by CreateAddChild from its serialized
			// reference and hidden at once. Start of an inactive object waits until it is first
			// shown, so setup a dialog does in its Start, such as CommonDialogInputSelect
			// installing its default checker, runs on first display.
			DialogOK = UnityEx.SafeGetComponent<CommonDialogOK>( UnityEx.CreateAddChild( gameObject, dialogOK, true ) );
			DialogOK.gameObject.SetActive( false );

			DialogSelect = UnityEx.SafeGetComponent<CommonDialogSelect>( UnityEx.CreateAddChild( gameObject, dialogSelect, true ) );
			DialogSelect.gameObject.SetActive( false );
			
			DialogMission = UnityEx.SafeGetComponent<MissionDialogController>( UnityEx.CreateAddChild( gameObject, dialogMission, true ) );
			DialogMission.gameObject.SetActive( false );
			
			DialogAnnouncement = UnityEx.SafeGetComponent<CommonDialogAnnouncement>( UnityEx.CreateAddChild( gameObject, dialogAnnouncement, true ) );
			DialogAnnouncement.gameObject.SetActive( false );
			
			DialogReward = UnityEx.SafeGetComponent<CommonDialogReward>( UnityEx.CreateAddChild( gameObject, dialogReward, true ) );
			DialogReward.gameObject.SetActive( false );

			DialogInputOK = UnityEx.SafeGetComponent<CommonDialogInputOK>( UnityEx.CreateAddChild( gameObject, dialogInputOK, true ) );
			DialogInputOK.gameObject.SetActive( false );

			DialogInputSelect = UnityEx.SafeGetComponent<CommonDialogInputSelect>( UnityEx.CreateAddChild( gameObject, dialogInputSelect, true ) );
			DialogInputSelect.gameObject.SetActive( false );

			DialogInheritance = UnityEx.SafeGetComponent<DialogInheritanceController>( UnityEx.CreateAddChild( gameObject, dialogInheritance, true ) );
			DialogInheritance.gameObject.SetActive( false );

			DialogRegistration = UnityEx.SafeGetComponent<DialogRegistrationController>( UnityEx.CreateAddChild( gameObject, dialogRegistration, true ) );
			DialogRegistration.gameObject.SetActive( false );

			DialogRegistrationConfirm = UnityEx.SafeGetComponent<CommonDialogRegistrationConfirm>( UnityEx.CreateAddChild( gameObject, dialogRegistrationConfirm, true ) );
			DialogRegistrationConfirm.gameObject.SetActive( false );

			DialogInheritanceConfirm = UnityEx.SafeGetComponent<CommonDialogConfirmInherit>( UnityEx.CreateAddChild( gameObject, dialogInheritanceConfirm, true ) );
			DialogInheritanceConfirm.gameObject.SetActive( false );

			DialogNoticePackOpen = UnityEx.SafeGetComponent<CommonDialogNoticePackOpen>( UnityEx.CreateAddChild( gameObject, dialogNoticePackOpen, true ) );
			DialogNoticePackOpen.gameObject.SetActive( false );

			DialogDisconnect = UnityEx.SafeGetComponent<CommonDialogDisconnect>( UnityEx.CreateAddChild( gameObject, dialogDisconnect, true ) );
			DialogDisconnect.gameObject.SetActive(false);

			DialogReview = UnityEx.SafeGetComponent<CommonDialogReview>( UnityEx.CreateAddChild( gameObject, dialogReview, true ) );
			DialogReview.gameObject.SetActive( false );

			WebViewHeader = UnityEx.SafeGetComponent<WebViewHeaderController>( UnityEx.CreateAddChild( gameObject, webViewHeader, true ) );
			// SubWindows below is collected only after all children exist, with inactive ones
			// included, so each CommonDialogBase created above is in it.
			WebViewHeader.gameObject.SetActive( false );

			// ウィンドウリストを作成
			SubWindows = GetComponentsInChildren<CommonDialogBase>( true ).ToList();
		}


		public void SetCamea()
		{
			// Camera.main is the default; when a FriendController exists in the scene, its
			// FriendCamera is used instead.
			var camera = Camera.main;

			var friend = GameObject.FindObjectOfType<FriendController>();
			if(friend != null) camera = friend.FriendCamera;

			// Set on each call, so the latest camera is used whenever a dialog opens through an
			// Open that calls this method.
			rootCanvas.renderMode = RenderMode.ScreenSpaceCamera;
			rootCanvas.worldCamera = camera;


			SingletonMonoBehaviour<FadeManager>.Instance.SetCamea();
			// Either branch overwrites any order set earlier through SetSortingOrder.
			if(! SingletonMonoBehaviour<FadeManager>.Instance.IsFadeClear())
			{
				// フェード中の場合はフェードの破棄を半保障したいので、
				// ダイアログをフェードのより前面に持ってくる
				SetSortingOrder(GameDataManager.CANVAS_SORTING_ORDER_DIALOG_ERROR);
			}
			else
			{
				// それ以外の場合はゲーム画面状態で表示
				SetSortingOrder(GameDataManager.CANVAS_SORTING_ORDER_DIALOG);
			}
		}

		/// <summary>
		/// Sets the root canvas order directly; the next SetCamea replaces it with one of the two
		/// GameDataManager orders.
		/// </summary>
		public void SetSortingOrder(int i_Value)
		{
			rootCanvas.sortingOrder = i_Value;
		}
	}
}
