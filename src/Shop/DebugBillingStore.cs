/*
 * Provides two debug purchase screens. DebugBillingStore builds a button menu whose entries call
 * BillingStore directly (item list, purchase, state, log) or start PurchaseController coroutines
 * that run a fuller purchase or restore flow. Its Update copies BillingStore's log text into the
 * on-screen Text whenever the store raises its LogUpdate flag. Product lists arrive through
 * DelegateRequestItemListSuccess, which adds one purchase button per product and tracks them so
 * they can be removed later. DebugBuy pairs serialized buttons with fixed pack ids, buys a pack
 * through ShopManager, then passes the price to FoxBehaviour.PurchasePack and shows a confirmation
 * dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;
using Alralin.Modules.Managers;
using General;

namespace Shop
{
    /// <summary>
    /// Derives from Prime31.MonoBehaviourGUI rather than MonoBehaviour. It still receives Unity's
    /// Start and Update messages used below.
    /// </summary>
    public class DebugBillingStore : Prime31.MonoBehaviourGUI
    {
        [SerializeField, Tooltip("選択ビューのコンテンツ")]
        private GameObject m_viewContents = null;

        [Tooltip("ボタンオブジェクト")]
        [SerializeField]
        private Button m_buttonObject = null;

        [SerializeField, Tooltip("ログテキスト")]
        private Text m_text = null;

        /// <summary>
        /// Holds only the product buttons added from an item list, so removal leaves the fixed menu
        /// buttons in place.
        /// </summary>
        private List<Button> m_productButtonList = new List<Button>();

        private string ProductIdString = "com.dorbetor.rd1.kdms.1.1";

        // Use this for initialization
        void Start()
        {
            // The key is the on-screen label and the value the click handler. Both the direct
            // BillingStore tests and the PurchaseController flows share this menu.
            Dictionary<string, UnityAction> dictionary = new Dictionary<string, UnityAction>
            {
                { "アプリ内購入の支払いができるかどうか", OnCanMakePayments },
                { "製品リスト取得", OnRequestProductData },
                { "有効な製品IDの購入テスト", OnValidPurchaseTest },
                { "無効な製品IDの購入テスト", OnInvalidPurchaseTest },
                { "製品及び購入の状態クリア", OnClearState },
                { "製品及び購入の状態表示", OnDrawState },
                { "製品リストをビューから削除", OnRemoveProductIdList },
                { "ログクリア", OnClearLog },
                { "製品リスト取得(本番用フロー)", OnRequestProductData2 },
                { "有効な製品IDの購入テスト(本番用フロー)1", OnValidPurchaseTest2 },
                { "有効な製品IDの購入テスト(本番用フロー)2", OnValidPurchaseTest3 },
                { "有効な製品IDの購入テスト(debug用フロー)3", OnValidPurchaseTest4 },
                { "消費できなかった時のリストア(本番用フロー)", OnRequestRestore },
                { "ConsumeTestPurchase", OnConsumeTestPurchase },
                { "新APIサーバー反映テスト", OnServerReflect },
            };

            foreach (KeyValuePair<string, UnityAction> i in dictionary)
            {
                // Each entry clones the template under the view contents and labels it through its
                // first Text child.
                var button = m_viewContents.CreateAddChild(m_buttonObject.gameObject).SafeGetComponent<Button>();
                button.onClick.AddListener(i.Value);
                button.GetComponentsInChildren<Text>()[0].text = i.Key;
                button.gameObject.SetActive(true);
            }
        }

        void Update()
        {
            // Polled every frame. Clearing the flag after copying means the Text is rewritten only
            // when BillingStore reports a change.
            if(SingletonMonoBehaviour<BillingStore>.Instance.LogUpdate) {
                m_text.text = SingletonMonoBehaviour<BillingStore>.Instance.LogText;
                SingletonMonoBehaviour<BillingStore>.Instance.LogUpdate = false;
            }
        }

		public void DelegateRequestItemListSuccess(List<BillingStoreItem> i_list, List<BillingStoreItem> i_unConsumedList)
        {
            // An empty product list adds no buttons and leaves earlier ones in place.
            if(i_list.Count <= 0)
            {
                return;
            }
            Button addButton = null;
            // ボタンを追記
            foreach (var prod in i_list)
            {
                addButton = m_viewContents.CreateAddChild(m_buttonObject.gameObject).SafeGetComponent<Button>();
                // Copied into a loop-local variable so each click closure purchases its own
                // product id. Each button label shows the product id and price.
                string productId = prod.ProductId;
                addButton.onClick.AddListener(() =>
                {
                    SingletonMonoBehaviour<BillingStore>.Instance.RequestPurchase(productId);
                });
                addButton.GetComponentsInChildren<Text>()[0].text = string.Format("{0} - {1}", productId, prod.Price);
                addButton.gameObject.SetActive(true);
                m_productButtonList.Add(addButton);
            }

		}

        /// <summary>
        /// 商品アイテムリストのリクエストが失敗した時の呼び出し
        /// </summary>
        /// <param name="i_error">エラー文言</param>
        public void DelegateRequestItemListFailed(string i_error) {
            // unused
        }

        /// <summary>
        /// 購入成功時の処理
        /// </summary>
		/// <param name="i_item">購入した商品情報</param>
		/// <param name="i_receipt">課金レシート</param>
        public void DelegateRequestPurchaseSuccess(BillingStoreItem i_item, string i_receipt) {
		}

		/// <summary>
		/// キャンセル時の処理
		/// </summary>
		/// <param name="i_error">エラー文言</param>
		/// <param name="i_response">エラーID</param>
        public void DelegateRequestPurchaseCancel(string i_error, int i_response) {
        }

		/// <summary>
		/// 失敗時の処理
		/// </summary>
		/// <param name="i_error">エラー文言</param>
		/// <param name="i_response">エラーID</param>
        public void DelegateRequestPurchaseFailed(string i_error, int i_response) {
        }

        /// <summary>
        /// アプリ内購入の支払いができるかどうか
        /// </summary>
        public void OnCanMakePayments()
        {
            // Writes the platform name and the result to the store log. Update then shows it on
            // screen if the store sets its update flag.
            bool canMakePayments = SingletonMonoBehaviour<BillingStore>.Instance.IsCanMakePayment();
            SingletonMonoBehaviour<BillingStore>.Instance.LogText = Application.platform.ToString() + " canMakePayments: " + canMakePayments;
            Debug.Log("StoreKit canMakePayments: " + canMakePayments);
        }

        /// <summary>
        /// 製品リストをビューから削除
        /// </summary>
        public void OnRemoveProductIdList()
        {
            SingletonMonoBehaviour<BillingStore>.Instance.LogText = "[OnRemoveProductIdList]";
            // 削除
            foreach (Button i in m_productButtonList)
            {
                // Scans the content children for each tracked button and destroys the match. Unity
                // finishes destroying objects at the end of the frame, so the enumeration is not
                // disturbed.
                foreach (Transform tr in m_viewContents.transform)
                {
                    if (tr.gameObject == i.gameObject)
                    {
                        GameObject.Destroy(tr.gameObject);
                        break;
                    }
                }
            }
            // Clearing the list keeps the next removal from looking up buttons that are already
            // destroyed.
            m_productButtonList.Clear();
        }

        /// <summary>
        /// ログ削除
        /// </summary>
        public void OnClearLog()
        {
            SingletonMonoBehaviour<BillingStore>.Instance.ClearLog();
            // Raising the flag makes Update copy the cleared log text on the next frame.
            SingletonMonoBehaviour<BillingStore>.Instance.LogUpdate = true;
        }

        /// <summary>
        /// リモートアイテムリストリクエスト
        /// </summary>
        public void OnRequestProductData()
        {
            SingletonMonoBehaviour<BillingStore>.Instance.LogText = "[OnRequestProductData]";

            // Requests five fixed product ids, the first being ProductIdString. The result comes
            // back through BillingStore and can reach DelegateRequestItemListSuccess above.
            List<string> productIdList = new List<string>();
            productIdList.Add(ProductIdString);
            productIdList.Add("com.dorbetor.rd1.kdms.1.2");
            productIdList.Add("com.dorbetor.rd1.kdms.1.3");
            productIdList.Add("com.dorbetor.rd1.kdms.1.4");
            productIdList.Add("com.dorbetor.rd1.kdms.1.5");
            SingletonMonoBehaviour<BillingStore>.Instance.LogText = "req productid list";
            foreach (string str in productIdList)
            {
                SingletonMonoBehaviour<BillingStore>.Instance.LogText = str;
            }
            SingletonMonoBehaviour<BillingStore>.Instance.RequestItemList(productIdList);
        }

        /// <summary>
        /// リモートアイテムリストリクエスト
        /// </summary>
        public void OnRequestProductData2()
        {
            var shop = SingletonMonoBehaviour<PurchaseController>.Instance;
            // PurchaseController's coroutines are started on this component, so they end if this
            // object is destroyed or deactivated.
            StartCoroutine(shop.RequestProductData(true));
        }

        public void OnValidPurchaseTest2()
        {
            var shop = SingletonMonoBehaviour<PurchaseController>.Instance;
            // Each of these three handlers buys quantity 1 of a different fixed product id.
            StartCoroutine(shop.RequestPurchase(ProductIdString, 1));
        }
        public void OnValidPurchaseTest3()
        {
            var shop = SingletonMonoBehaviour<PurchaseController>.Instance;
            StartCoroutine(shop.RequestPurchase("com.dorbetor.rd1.kdms.1.3", 1));
        }
        public void OnValidPurchaseTest4()
        {
            var shop = SingletonMonoBehaviour<PurchaseController>.Instance;
            StartCoroutine(shop.RequestPurchase("com.dorbetor.rd1.kdms.1001", 1));
        }

        /// <summary>
        /// 製品及び購入の状態表示
        /// </summary>
        public void OnDrawState()
        {
            SingletonMonoBehaviour<BillingStore>.Instance.LogText = "[OnDrawState]";
            // Shows BillingStore's current request states by writing them into its log text.
            SingletonMonoBehaviour<BillingStore>.Instance.LogText = "requestItemList" + SingletonMonoBehaviour<BillingStore>.Instance.m_stateRequestItemList;
            SingletonMonoBehaviour<BillingStore>.Instance.LogText = "requesetPurchase" + SingletonMonoBehaviour<BillingStore>.Instance.m_stateRequestPurchase;
        }

        /// <summary>
        /// 製品及び購入の状態クリア
        /// </summary>
        public void OnClearState()
        {
            SingletonMonoBehaviour<BillingStore>.Instance.LogText = "[OnClearState]";
            // Resets both request states so a new list or purchase request can be tested from
            // scratch.
            SingletonMonoBehaviour<BillingStore>.Instance.ClearStateRequestItemList();
            SingletonMonoBehaviour<BillingStore>.Instance.ClearStateRequestPurchase();
        }

        /// <summary>
        /// 無効な購入テスト
        /// </summary>
        public void OnInvalidPurchaseTest()
        {
            SingletonMonoBehaviour<BillingStore>.Instance.LogText = "[OnInvalidPurchaseTest]";
            // Requests a product id that is expected to be unavailable, to exercise the purchase
            // failure path.
            SingletonMonoBehaviour<BillingStore>.Instance.RequestPurchase("android.test.item_unavailable");
        }

        /// <summary>
        /// 有効な購入テスト
        /// </summary>
        public void OnValidPurchaseTest()
        {
            SingletonMonoBehaviour<BillingStore>.Instance.LogText = "[OnValidPurchaseTest]";
            SingletonMonoBehaviour<BillingStore>.Instance.RequestPurchase(ProductIdString);
        }

        public void OnRequestRestore()
        {
            SingletonMonoBehaviour<BillingStore>.Instance.LogText = "[OnRequestRestore]";
            var shop = SingletonMonoBehaviour<PurchaseController>.Instance;
            // Starts the restore flow on this component with both options passed as true.
            StartCoroutine(shop.RequestRestore(true,true));
        }

        public void OnConsumeTestPurchase()
        {
            SingletonMonoBehaviour<BillingStore>.Instance.LogText = "[OnConsumeTestPurchase]";
            // Calls GoogleIAB.consumeProduct directly for ProductIdString, outside BillingStore
            // and PurchaseController.
            Prime31.GoogleIAB.consumeProduct(ProductIdString);
        }

        public void OnServerReflect()
        {
        }
    }

    /// <summary>
    /// Buys packs through ShopManager rather than the platform store, using three fixed pack ids.
    /// </summary>
    public class DebugBuy : MonoBehaviour
    {
        [Tooltip("購入ボタン")]
        [SerializeField]
        private Button[] m_buttonList = null;

        // パックIDリスト
        private static readonly int[] m_packIdList = new[] { 1001, 1002, 1003 };

        /// <summary>
        /// Awakeメソッド
        /// </summary>
        private void Awake()
        {
            // Deactivates itself on Awake, so Start runs only after something activates the
            // object. At that point static pack data can be read.
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Startメソッド
        /// </summary>
        private void Start()
        {
            int index = 0;
            // Buttons are paired with pack ids by position: button 0 gets 1001, button 1 gets
            // 1002, and so on. No more than three buttons may be assigned. packId is captured per
            // button, so each click buys its own pack.
            m_buttonList.ForEach(button =>
            {
                int packId = m_packIdList[index++];
                var packMaster = StaticDataManager.Instance.GetPack(packId);
                button.GetComponentInChildren<Text>().text = packMaster.Name;
                button.OnClickAsObservable().Subscribe(_ =>
                {
                    Buy(packId);
                }).AddTo(this);
            });
        }

        /// <summary>
        /// 購入
        /// </summary>
        /// <param name="id">購入パックID</param>
        private void Buy(int id)
        {
            StartCoroutine(this._Buy(id));
        }

        /// <summary>
        /// 購入
        /// </summary>
        /// <param name="id">購入パックID</param>
        private IEnumerator _Buy(int id)
        {
            // The loading window stays open from the request until the ShopManager callback
            // returns, and is closed on both success and failure.
            LoadingWindowManager.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);

            bool finished = false;
            Exception ex = null;
            // Errors are logged and passed to ErrorLogging here, so the coroutine only needs to
            // stop afterwards.
            ShopManager.Instance.Buy(id, 1, error =>
            {
                if(error != null) {
                    Debug.Log(error);
                    SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList( error.Message);
                }
                finished = true;
                ex = error;
            });
            // Polls once per frame, because ShopManager reports through a callback.
            while(!finished) { yield return null; }
            LoadingWindowManager.Instance.Close();
            // On failure neither the purchase report nor the dialog is shown.
            if(ex != null) {
                yield break;
            }
            // 完了なら広告に知らせる
            if(finished)
            {
                string productId = id.ToString();
                int price = 0;
                // The pack id in text form is looked up as a store product id. If the store item
                // list is empty or has no match, the price stays 0.
                if( SingletonMonoBehaviour<BillingStore>.Instance.m_itemList.Count > 0)
                {
                    BillingStoreItem item = SingletonMonoBehaviour<BillingStore>.Instance.FindItem( productId);
                    if( item != null)
                    {
                        price = item.Price;
                    }
                }
                // Reports the pack id and the price found above, which may be 0.
                FoxBehaviour.PurchasePack(productId,price);
            }
            CommonDialogOK dialog = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogOK;
            // The OK dialog is shared through its manager, so its actions are set, here to null,
            // before it is filled in and opened.
            dialog.SetAction(null, null);
            dialog.SetInfo("購入確認", "購入しました");
            dialog.Open(CommonDialogOK.ButtonType.OK);
        }
    }
}
