/*
 * Opens a web view of the notice portal, inset by fixed margins, and closes it from the back
 * button.
 */
using System.Collections;
using System.Collections.Generic;
using General;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace TopMenu
{
  public class TopMenuInfoController : MonoBehaviour
  {
    [SerializeField]
    private ScrollRect scrollView;
    [SerializeField]
    private Button backButton;
    [SerializeField]
    private GameObject infoCellPrefab;
    [SerializeField]
    private GameObject infoCellIconPrefab;

    public IEnumerator Initialize(List<TopMenuInfoData> infoArray)
    {
      //webViewいじってお知らせ画面を表示.
      var webView = WebViewController.Instance;
      webView.Initialize();
      webView.SetLoadURL("http://info.portal.example/");
      webView.SetMargins(240, 150, 240, 250);
      webView.Open();

      //ボタンの処理.
      backButton.OnClickAsObservable().Subscribe(_ =>
      {
        // The web view is hidden before this object is destroyed, and the back-button subscription
        // ends along with the object.
        webView.SetVisibility(false);
        Destroy(gameObject);
      }).AddTo(this);

      yield break;
    }
  }
}
