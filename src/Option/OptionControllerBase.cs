/*
 * Abstract base for the options screen. Initialize wires the option buttons to their actions, and
 * each call adds another subscription per button, so calling it twice makes a click act twice.
 * Setting windows and the help view are created as siblings of this object under its parent. Web
 * pages open either in the shared web view or in the external browser. Data transfer, the age
 * check and the optional mascot setting use shared dialogs from CommonDialogManager, and every
 * subscription is tied to this object through AddTo.
 */
using Alralin.Modules.Managers;
using General;
using Shop;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Option
{
    public abstract class OptionControllerBase : MonoBehaviour
    {
        [SerializeField]
        protected Button notificationSettingWindowButton;
        [SerializeField]
        protected Button soundSettingWindowButton;
        [SerializeField]
        protected Button friendSettingWindowButton;
        [SerializeField]
        protected Button contactUsButton;
        [SerializeField]
        protected Button userPolicyButton;
        [SerializeField]
        protected Button licenseButton;
        [SerializeField]
        protected Button linkButton;
        [SerializeField]
        protected Button dataMigrationButton;
        [SerializeField]
        protected Button ageVerificationButton;
        [SerializeField]
        protected Button helpWindowButton;
        [SerializeField]
        protected Button privacyPolicy;
        [SerializeField]
        protected Button closeButton;
        [SerializeField]
        protected Button mascotActisButton;
        [SerializeField]
        protected GameObject scrollViewPrefab;
        [SerializeField]
        protected GameObject notificationSettingWindowPrefab;
        [SerializeField]
        protected GameObject soundSettingWindowPrefab;
        [SerializeField]
        protected GameObject friendSettingWindowPreab;
        [SerializeField]
        protected GameObject helpViewPrefab;
        [SerializeField]
        protected GameObject contactUsPrefab;

        public virtual void Initialize()
        {
            this.notificationSettingWindowButton.OnClickAsObservable().Subscribe(_ =>
            {
                // Each click creates a new window instance; earlier instances are not kept or
                // reused here.
                this.gameObject.transform.parent.gameObject.CreateAddChild(this.notificationSettingWindowPrefab, true);
            }).AddTo(this);

            this.soundSettingWindowButton.OnClickAsObservable().Subscribe(_ =>
            {
                this.gameObject.transform.parent.gameObject.CreateAddChild(this.soundSettingWindowPrefab, true);
            }).AddTo(this);

            this.friendSettingWindowButton.OnClickAsObservable().Subscribe(_ =>
            {
                this.gameObject.transform.parent.gameObject.CreateAddChild(this.friendSettingWindowPreab, true);
            }).AddTo(this);

            // The click handler captures this variable, so the help view is created and
            // initialized only on the first click. Later clicks reactivate the same instance,
            // which its own close button only deactivates.
            GameObject help = null;
            this.helpWindowButton.OnClickAsObservable().Subscribe(_ =>
            {
                if (help != null) 
                {
                    help.SetActive (true);
                    return;
                }

                help = this.gameObject.transform.parent.gameObject.CreateAddChild(this.helpViewPrefab, true);
                // Initialize is a coroutine on the help view. It runs through UniRx, and AddTo
                // ties its subscription to this controller.
                Observable.FromCoroutine(() => help.GetComponent<OptionHelpDialogController>().Initialize(), false)
                    .Subscribe()
                    .AddTo(this);
            }).AddTo(this);

            this.contactUsButton.OnClickAsObservable().Subscribe(_ =>
            {
                Application.OpenURL("http://support.example/");
                
            }).AddTo(this);

            this.userPolicyButton.OnClickAsObservable().Subscribe(_ =>
            {
                // The terms page opens inside the app through OpenWebViewDialog, while the privacy
                // policy and the official link go to the external browser.
                this.OpenWebViewDialog("利用規約", CommonDialogDefine.URL_TERMS_OF_SERVICE);
            }).AddTo(this);

            this.privacyPolicy.OnClickAsObservable().Subscribe(_ =>
            {
                Application.OpenURL(CommonDialogDefine.URL_PRIVACY_POLICY);
            }).AddTo(this);

            this.licenseButton.OnClickAsObservable().Subscribe(_ =>
            {
                this.OpenWebViewDialog("ライセンス", CommonDialogDefine.URL_LICENSE);
            }).AddTo(this);

            this.linkButton.OnClickAsObservable().Subscribe(_ =>
            {
                Application.OpenURL(CommonDialogDefine.URL_OFFICIAL);
            }).AddTo(this);

            this.dataMigrationButton.OnClickAsObservable().Subscribe(_ =>
            {
                // A user who already has the key gets the confirmation dialog in FORGET mode with
                // both actions cleared. Any other user is sent to the registration dialog.
                if (UserDataManager.Instance.User.HasDorbetorKey)
                {
                    CommonDialogRegistrationConfirm dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogRegistrationConfirm;
                    dialog.SetAction(null, null);
                    dialog.Open(CommonDialogRegistrationConfirm.DisplayType.FORGET, string.Empty);
                }
                else
                {
                    DialogRegistrationController controller = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogRegistration;
                    controller.OpenDialogRegistration();
                }
            })
            .AddTo(this);

            this.ageVerificationButton.OnClickAsObservable().Subscribe(_ =>
            {
                // Needs an AgeAuthController on this same GameObject.
                GetComponent<AgeAuthController>().AnnounceAgeAuth(false);
            }).AddTo (this);

            // The mascot button is optional, so its handler is wired only when one is assigned.
            if (this.mascotActisButton != null) 
            {
                this.mascotActisButton.OnClickAsObservable().Subscribe (_ => {
                    var dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogSelect;
                    dialog.SetInfo ("おしゃべりあくてぃす設定", "おしゃべりあくてぃすを使用しますか?", TextAnchor.MiddleCenter);
                    // The second action stores the answer, making dialog.IsYes the new
                    // PermissionMascotActis value.
                    dialog.SetAction (null, () => {
                        SingletonMonoBehaviour<EnviromentManager>.Instance.PermissionMascotActis = dialog.IsYes;
                    });
                    dialog.Open (CommonDialogSelect.ButtonType.YES_NO);
                }).AddTo (this);
            }
        }
            
        public void OpenWebViewDialog(string title, string url)
        {
            // When offline, only the network error dialog appears and the web view is not touched.
            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                var dialogOK = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogOK;
                dialogOK.SetInfo(ErrorLoggingDefine.networkErrorTitle, ErrorLoggingDefine.networkErrorMessage);
                dialogOK.Open(CommonDialogOK.ButtonType.CLOSE);
            }
            else
            {
                var webView = SingletonMonoBehaviour<WebViewController>.Instance;
                // The shared web view is prepared, pointed at the URL and set to full screen, in
                // that order, before Open.
                webView.Initialize();
                webView.SetLoadURL(url);
                webView.SetFullScreen();
                webView.Open();
            }
        }
    }
}
