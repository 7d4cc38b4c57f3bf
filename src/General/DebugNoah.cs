/*
 * Builds a debug menu whose buttons each send one command to the NoahManager singleton. Start
 * pairs a label with a handler in a dictionary and clones the serialized button template under the
 * view contents once per pair. Each handler writes a log line and then forwards to the matching
 * NoahManager call, so a tester can run initialize, connect, GUID, banner and offer-wall steps in
 * any order by hand.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace General
{
    /// <summary>
    /// Debug Notification Test
    /// </summary>
    public class DebugNoah : MonoBehaviour
    {
        [SerializeField, Tooltip("選択ビューのコンテンツ")]
        private GameObject m_viewContents = null;

        [SerializeField, Tooltip("ボタンオブジェクト")]
        private Button m_buttonObject = null;

        [SerializeField, Tooltip("ログテキスト")]
        private Text m_text = null;

        // Use this for initialization
        void Start()
        {
            // Each key is both the button label and the lookup for its click handler, so adding a
            // command only takes one new entry here plus a handler method.
            Dictionary<string, UnityAction> dictionary = new Dictionary<string, UnityAction>
            {
                { "initialize", OnInitialize },
                { "ConnectAndCommit", OnConnectAndCommit },
                { "RequestGuid", OnRequestGuid },
                { "ShowBanner", OnShowBanner },
                { "HideBanner", OnHideBanner },
                { "ShowOfferWall", OnShowOfferWall },
                { "HideOfferWall", OnHideOfferWall },
            };

            foreach (KeyValuePair<string, UnityAction> i in dictionary)
            {
                // Every entry gets its own clone of the template, parented under the view
                // contents. The template object itself is never given a listener.
                var button = m_viewContents.CreateAddChild(m_buttonObject.gameObject).SafeGetComponent<Button>();
                button.onClick.AddListener(i.Value);
                // Sets the label on the first Text found under the clone, so the template must
                // hold at least one Text child or this indexing throws.
                button.GetComponentsInChildren<Text>()[0].text = i.Key;
                // Activated explicitly so the clone shows even when the template it was copied
                // from is inactive.
                button.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 初期化ボタンを押した時の処理
        /// </summary>
        public void OnInitialize()
        {
            Debug.Log("Initialize");
            // Every handler below reaches NoahManager through the singleton accessor, so the
            // manager must exist in the scene before any button is pressed.
            SingletonMonoBehaviour<NoahManager>.Instance.Initialize();
        }

        /// <summary>
        /// 接続ボタンを押した時の処理
        /// </summary>
        public void OnConnectAndCommit()
        {
            Debug.Log("ConnectAndCommit");
            SingletonMonoBehaviour<NoahManager>.Instance.Connect(false);
        }

        /// <summary>
        /// Noah Sever側のuid発行用
        /// </summary>
        public void OnRequestGuid()
        {
            Debug.Log("RequestGuid");
            SingletonMonoBehaviour<NoahManager>.Instance.RequestGUID(false);
        }

        /// <summary>
        /// バナー表示要求
        /// </summary>
        public void OnShowBanner()
        {
            Debug.Log("ShowBannerView");
            SingletonMonoBehaviour<NoahManager>.Instance.ShowBannerView(false);
        }

        /// <summary>
        /// バナー非表示要求
        /// </summary>
        public void OnHideBanner()
        {
            Debug.Log("HideBannerView");
            SingletonMonoBehaviour<NoahManager>.Instance.CloseBannerView();

        }

        /// <summary>
        /// オファーウォール表示要求
        /// </summary>
        public void OnShowOfferWall()
        {
            Debug.Log("ShowOfferWall");
            SingletonMonoBehaviour<NoahManager>.Instance.ShowOfferView();
        }

        /// <summary>
        /// オファーウォール非表示要求
        /// </summary>
        public void OnHideOfferWall()
        {
            Debug.Log("HideOfferWall");
            SingletonMonoBehaviour<NoahManager>.Instance.CloseOfferView();
        }
    }
}
