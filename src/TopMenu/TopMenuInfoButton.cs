/*
 * Wires the info button to open the notice page in a full-screen web view, with a dialog-open
 * sound on click. While the page is open, SceneLoadManager.isLoading stays true, and the close
 * callback clears it and calls CurrentSceneManager.SetTrigger. Clicks within one second of a
 * handled click are dropped by ThrottleFirst. When the device reports no network, an OK dialog
 * with the network error message is shown instead, and closing it runs the same callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using General;
using SystemTutorial;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;


namespace TopMenu
{
  public class TopMenuInfoButton : MonoBehaviour
  {
    [SerializeField]
    private Button infoButton;
    [SerializeField]
    private CommonSEManager.CueId m_cueIdDecide = CommonSEManager.CueId.kDialogOpen;

    public IEnumerator Initialize()
    {
      infoButton.GetComponent<TopMenuSubButton>().OnPointerClickAction = () =>
      {
        SEManager<CommonSEManager.CueId>.Instance.Play(m_cueIdDecide);
      };

      infoButton.OnClickAsObservable()
        .ThrottleFirst(TimeSpan.FromSeconds(1.0f))
        .Subscribe(_ =>
        {
          SceneLoadManager.Instance.isLoading = true;
          OpenInfoWindow(() =>
          {
            SceneLoadManager.Instance.isLoading = false;
            CurrentSceneManager.Instance.SetTrigger();
          });
        }).AddTo(this);

      yield break;
    }
    // infomation画面をひらります。
    public void OpenInfoWindow(Action OnClose = null)
    {
      //通信可能かチェック.
      if (Application.internetReachability == NetworkReachability.NotReachable)
      {
        var errorDialog = CommonDialogManager.Instance.DialogOK;
        errorDialog.SetInfo(ErrorLoggingDefine.networkErrorTitle, ErrorLoggingDefine.networkErrorMessage);
        // The close handler clears the shared DialogOK's actions before calling OnClose, so a
        // later use of that dialog does not run this callback again.
        errorDialog.SetAction(() =>
          {},
          () =>
          {
            errorDialog.SetAction(null, null);
            if (OnClose != null)
              OnClose();
          });
        errorDialog.Open(CommonDialogOK.ButtonType.CLOSE);
        return;
      }

      //webViewいじってお知らせ画面を表示.
      var webViewController = WebViewController.Instance;
      webViewController.Initialize();
      webViewController.SetLoadURL(CommonDialogDefine.URL_INFO);
      webViewController.SetFullScreen();
      webViewController.Open();
      // OnClose is passed to the shared web view header's close action, so it runs only when the
      // header is closed and not when the page opens.
      var webViewHeader = CommonDialogManager.Instance.WebViewHeader;
      webViewHeader.SetCloseAction(() =>
      {
        if (OnClose != null)
          OnClose();
      });
    }
  }
}
