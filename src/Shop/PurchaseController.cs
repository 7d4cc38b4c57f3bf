/*
 * Drives purchases and restores on top of BillingStore using coroutines that poll the store's
 * request states once per frame. Start registers this singleton's handlers on the store's event
 * listener, so a purchase the store reports runs RequestCompleteBuy. That method repeatedly runs
 * Buy, which reports the receipt to the game server through ShopManager and then asks the store to
 * consume the item, retrying counted server failures up to a limit. RequestRestore reloads the
 * product list and replays the same completion for each unconsumed purchase. Cancelled and failed
 * purchases are traced to the server along with the IntentId kept in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Alralin.Modules.Managers;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using General;
using System;
using UniRx;

namespace Shop
{
    /// <summary>
    /// PurchaseController
    /// </summary>
    public class PurchaseController : SingletonMonoBehaviour<PurchaseController>
    {
        /// <summary>
        /// Allowed retries. With 3, the counter reaches 4 on the fourth counted failure, which
        /// exceeds the limit, so at most four server attempts are made.
        /// </summary>
        private static readonly int GAME_SERVER_RETRY_NUM = 3;
        private int m_buyProductNum = 0; // buy money num
        /// <summary>
        /// Decides whether RequestCompleteBuy shows the purchase-complete dialog. RequestPurchase
        /// clears it, and RequestRestore sets it from its argument.
        /// </summary>
        private bool m_visibleBuyResult = false;

        /// <summary>
        /// Reset at the start of each RequestCompleteBuy and incremented in
        /// CheckRetryForCompletePurchase.
        /// </summary>
        private int m_gameServerRetryCount = 0;
        /// <summary>
        /// Becomes true once the retries are used up. Outside code reads it through
        /// IsErrorGameServer.
        /// </summary>
        private bool m_isErrorGameServer = false;
        void Start()
        {
            // The delegates are assigned with =, not added with +=, so this controller replaces
            // any earlier receivers. BillingStore.Instance and its listener must already exist
            // when this Start runs.
            BillingStoreListener eventListner = BillingStore.Instance.EventListner;
            eventListner.OnRequestItemListSuccess = new BillingStoreListener.DelegateRequestItemListSuccess(DelegateRequestItemListSuccess);
            eventListner.OnRequestItemListFailed = new BillingStoreListener.DelegateRequestItemListFailed(DelegateRequestItemListFailed);
            eventListner.OnRequestPurchaseSuccess = new BillingStoreListener.DelegateRequestPurchaseSuccess(DelegateRequestPurchaseSuccess);
            eventListner.OnRequestPurchaseCancel = new BillingStoreListener.DelegateRequestPurchaseCancel(DelegateRequestPurchaseCancel);
            eventListner.OnRequestPurchaseFailed = new BillingStoreListener.DelegateRequestPurchaseFailed(DelegateRequestPurchaseFailed);
        }


        public bool IsErrorGameServer()
        {
            return m_isErrorGameServer;
        }
        /// <summary>
        /// お知らせタップ時の外部URL起動ボタンから販促起動の場合、
        /// 起動毎に差分発行の場合はどれが外部からのものか区別できないため一時的に退避する
        /// </summary>
        public string IntentId
        {
            get
            {
                // Kept in PlayerPrefs so the id survives an app restart until a successful
                // purchase or a traced error clears it.
                if (PlayerPrefs.HasKey(ShopDefine.KEY_INTENT_ID))
                {
                    Debug.Log("intentid:" + PlayerPrefs.GetString(ShopDefine.KEY_INTENT_ID));
                    return PlayerPrefs.GetString(ShopDefine.KEY_INTENT_ID);
                }
                return string.Empty;
            }
            set
            {
                // A null or empty value deletes the key. The getter then returns string.Empty, so
                // an absent id and an empty id look the same.
                if (string.IsNullOrEmpty(value))
                {
                    if (PlayerPrefs.HasKey(ShopDefine.KEY_INTENT_ID))
                    {
                        PlayerPrefs.DeleteKey(ShopDefine.KEY_INTENT_ID);
                    }
                    Debug.Log("delete intentid:" + value);
                    return;
                }
                Debug.Log("intentid:" + value);
                PlayerPrefs.SetString(ShopDefine.KEY_INTENT_ID, value);
                // Saved at once rather than waiting for the app to quit.
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// リクエスト商品ダイヤログ
        /// </summary>
        public IEnumerator RequestProductData(bool i_visibleErrorDialog)
        {
            BillingStore store = BillingStore.Instance;
            if (!store.InitializeBillingStore)
            {
                // Initialize 商品を呼ぶ前に実行が必要
                store.InitializeBillingStore = true;
            }
            // If a list request is already running, this exits without waiting. Callers such as
            // RequestRestore then read whatever state the store holds.
            if (!store.IsEnableRequestItemList())
            {
                Debug.Log("処理中:" + store.m_stateRequestItemList);
                yield break;
            }

            // 商品の取得
            ReadOnlyCollection<IShopProducts> prodoucts = StaticDataManager.Instance.GetProducts();
            List<string> productIdList = new List<string>();

            // Ids are gathered across all product groups and duplicates are skipped. For example,
            // groups [A,B] and [B,C] produce [A,B,C].
            foreach (var p in prodoucts)
            {
                foreach (var item in p.Products)
                {
                    if (productIdList.Contains(item.Id))
                    {
                        continue;
                    }
                    productIdList.Add(item.Id);
                }
            }

            // リクエスト
            store.RequestItemList(productIdList);
            // 成功/失敗まで待つ
            while (!store.IsEndRequestItemList())
            {
                // Waits one frame per pass until the listener moves the state to Done or Error.
                yield return null;
            }
            // エラー時はダイヤログ出る
            if (store.IsErrorRequestItemList())
            {
                if (i_visibleErrorDialog)
                {
                    CommonDialogOK dialog = CommonDialogManager.Instance.DialogOK;
                    // Closing the dialog is what clears the error state. When no dialog is shown,
                    // the caller must call DoneStateRequestItemList itself, as RequestRestore
                    // does.
                    dialog.SetAction(null, () =>
                    {
                        store.DoneStateRequestItemList();
                        return;
                    });
                    dialog.SetInfo(ShopDefine.TEXT_ERROR_SHOP_LIST_TITLE, ShopDefine.TEXT_ERROR_SHOP_LIST_MESSAGE);
                    dialog.Open(CommonDialogOK.ButtonType.CLOSE);
                }
                Debug.Log("RequestProductData error");
            }
            else
            {
                Debug.Log("RequestProductData success");
            }
        }

        /// <summary>
        /// 商品を購入します.
        /// </summary>
        /// <param name="i_productId">product id</param>
        /// <returns>Coroutine</returns>
        public IEnumerator RequestPurchase(string i_productId, int num)
        {
            m_buyProductNum = num;
            BillingStore store = BillingStore.Instance;
            if (!store.IsEnableRequestPurchase())
            {
                Debug.Log("処理中:" + store.m_stateRequestPurchase);
                yield break;
            }
            m_visibleBuyResult = false;
            // The product must already be in the loaded list, so RequestProductData has to have
            // succeeded before a purchase.
            if (store.FindItem(i_productId) == null)
            {
                Debug.Log("[E] Not Found ProductId:" + i_productId);
                yield break;
            }
            // ローディング開始
            LoadingWindowManager.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);

            // リクエスト
            store.RequestPurchase(i_productId);
            while (!store.IsEndRequestPurchase())
            {
                yield return null;
            }

            // ローディング終了
            if (!store.IsCancelRequestPurchase() && !store.IsErrorRequestPurchase())
            {
                // On cancel or error the loading window stays open. PurchaseTraceIntentError
                // closes it once the error trace request returns.
                LoadingWindowManager.Instance.Close();
            }
            // The purchase state is handed back whatever the outcome, including cancel and error.
            BillingStore.Instance.DoneStateRequestPurchase();
        }

        /// <summary>
        /// 購入済みアイテムを復元します.
        /// (OS本体の設定の他OS対応端末を含めて復元保証が効く期間の違い)
        /// iOS なし
        /// Android 90日
        /// </summary>
        /// <param name="i_visibleResult">復元リクエスト完了時に購入完了ダイヤログを表示するか</param>
        /// <returns>処理完了</returns>
        public IEnumerator RequestRestore(bool i_visibleResult, bool i_isVisibleLoadingIcon = true)
        {
            m_visibleBuyResult = i_visibleResult;
            if (i_isVisibleLoadingIcon)
            {
                LoadingWindowManager.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);
            }

            // 購入アイテムリクエスト
            yield return StartCoroutine(RequestProductData(false));
            BillingStore store = BillingStore.Instance;
            if (store.IsErrorRequestItemList())
            {
                // No dialog was shown to clear the error, so the state is reset here.
                BillingStore.Instance.DoneStateRequestItemList();
                if (i_isVisibleLoadingIcon)
                {
                    LoadingWindowManager.Instance.Close();
                }
                yield break;
            }

            List<BillingStoreItem> list = store.m_unConsumedItemList;
            // 未消費のアイテムがない場合は、intentidを削除
            if (list.Count <= 0)
            {
                // No unconsumed purchase remains, so no pending purchase is tied to the stored
                // intent id.
                IntentId = string.Empty;
                if (i_isVisibleLoadingIcon)
                {
                    LoadingWindowManager.Instance.Close();
                }
                yield break;
            }
            foreach (var item in list)
            {
                // Purchases are completed one at a time, and each waits for its own retries.
                // RestoreReceipt holds the purchase token from the inventory query.
                yield return StartCoroutine(RequestCompleteBuy(item.ProductId, item.RestoreReceipt));
            }
            if (i_isVisibleLoadingIcon)
            {
                LoadingWindowManager.Instance.Close();
            }
            // 消費完了リストのクリア
            store.m_unConsumedItemList.Clear();
            BillingStore.Instance.DoneStateRequestPurchase();
        }

        /// <summary>
        /// 購入処理（GameServerとStoreとOS）
        /// </summary>
        /// <param name="i_productId">product id</param>
        /// <param name="i_receipt">receipt</param>
        /// <returns>Coroutine</returns>
        private IEnumerator RequestCompleteBuy(string i_productId, string i_receipt)
        {
            BillingStore store = BillingStore.Instance;
            // GameServer is set before Buy starts, so the wait loop below blocks until Buy or the
            // consume result moves the state.
            store.m_stateRequestPurchase = BillingStore.State.GameServer;
            m_gameServerRetryCount = 0;
            m_isErrorGameServer = false;
            while (true)
            {
                // GameServer,Storeの課金処理
                StartCoroutine(Buy(i_productId, i_receipt));
                while (!store.IsEndRequestPurchase())
                {
                    yield return null;
                }
                if (store.IsErrorRequestPurchase())
                {
                    // Only failures counted by CheckRetryForCompletePurchase raise the counter.
                    // After the fourth counted failure the loop gives up.
                    if (m_gameServerRetryCount > GAME_SERVER_RETRY_NUM)
                    {
                        break;
                    }
                    // Resetting to GameServer makes the next wait loop block again for the retried
                    // attempt.
                    store.m_stateRequestPurchase = BillingStore.State.GameServer;
                }
                else
                {
                    if (m_visibleBuyResult)
                    {
                        // The intent id is cleared only when the success dialog is requested.
                        IntentId = string.Empty;
                        CommonDialogOK dialog = CommonDialogManager.Instance.DialogOK;
                        dialog.SetAction(null, null);
                        dialog.SetInfo("購入確認", "購入完了しました");
                        dialog.Open(CommonDialogOK.ButtonType.CLOSE);
                    }
                    // 正常終了
                    break;
                }
            }
            yield break;
        }

        private IEnumerator Buy(string i_productId, string i_receipt)
        {
            var finished = false;
            var failed = false;
            // First throws InvalidOperationException when the id is not in the static shop data.
            var productData = StaticDataManager.Instance.GetShopProducts().First(p => p.Id == i_productId);
            var storeType = Application.platform == RuntimePlatform.IPhonePlayer ? StoreType.iOS : StoreType.Android;
            // An error that ErrorLogging ignores is neither counted nor marked as failed. The flow
            // then continues as if the call succeeded and the item is consumed.
            ShopManager.Instance.CompletePurchase(productData.Id, i_receipt, storeType, IntentId, (result, error) =>
            {
                if (error != null)
                {
                    Debug.Log(error);
                    // ゲームサーバー側でエラーダイヤログの表示が必要な場合は表示
                    if (ErrorLogging.Instance.IsIgnoreError(error.Message) == false)
                    {
                        CheckRetryForCompletePurchase(error);
                        failed = true;
                    }
                }
                finished = true;
                BillingStore.Instance.LogText = "result flag:" + result;
            });
            while (!finished)
            {
                yield return null;
            }

            BillingStore store = BillingStore.Instance;
            if (failed)
            {
                // Error ends RequestCompleteBuy's wait and leads to its retry check.
                store.m_stateRequestPurchase = BillingStore.State.Error;
                yield break;
            }

            // Consumption finishes the flow. On Android the listener's consume events set Done or
            // Error.
            store.RequestConsume(i_productId);

            if (!failed)
            {
                // The price stays 0 when the item list is empty or lacks the product. On Android
                // it holds the integer from ConvertPrice.
                int i_price = 0;
                if (BillingStore.Instance.m_itemList.Count > 0)
                {
                    BillingStoreItem bsitem = BillingStore.Instance.FindItem(i_productId);
                    if (bsitem != null)
                    {
                        i_price = bsitem.Price;
                    }
                }
                FoxBehaviour.PurchasePack(i_productId, i_price);
            }
        }
        /// <summary>
        /// Runs once per counted failure, and nothing is shown until the counter exceeds the limit.
        /// </summary>
        private void CheckRetryForCompletePurchase(Exception i_error)
        {
            m_gameServerRetryCount++;

            if (m_gameServerRetryCount > GAME_SERVER_RETRY_NUM)
            {
                m_isErrorGameServer = true;
                Scene scene = SceneManager.GetActiveScene();
                // The scene name is compared case-insensitively. On the title scene a
                // contact/close dialog appears, and choosing yes returns to the title. Other
                // scenes use the network error handling.
                if (scene.name.ToLower() == "title")
                {
                    LoadingWindowManager.Instance.Close();
                    CommonDialogSelect dialog = CommonDialogManager.Instance.DialogSelect;
                    dialog.SetAction(null, () =>
                    {
                        if (dialog.IsYes)
                        {
                            StartCoroutine(ErrorLogging.Instance.GotoTitle());
                        }
                    });
                    dialog.SetInfo(ShopDefine.TEXT_ERROR_BUY_TITLE, ShopDefine.TEXT_ERROR_BUY_MESSAGE, TextAnchor.MiddleCenter);
                    dialog.Open(CommonDialogSelect.ButtonType.CONTACT_CLOSE);
                }
                else
                {
                    ErrorLogging.Instance.OnNetworkErrorFromErrorList(i_error.Message);
                }
            }
        }

        /// <summary>
        /// 商品リクエスト処理成功時に呼ばれる
        /// </summary>
        /// <param name="i_list">全商品情報リスト</param>
        /// <param name="i_unConsumedList">PurchaseHistoryの未消費の商品</param>
        private void DelegateRequestItemListSuccess(List<BillingStoreItem> i_list, List<BillingStoreItem> i_unConsumedList)
        {
            BillingStore.Instance.LogText = "DelegateRequestItemListSuccess";
            Debug.Log("DelegateRequestItemListSuccess");
        }

        /// <summary>
        /// 商品リクエスト処理失敗時に呼ばれる
        /// </summary>
        /// <param name="i_error">エラー結果</param>
        private void DelegateRequestItemListFailed(string i_error)
        {

        }

        /// <summary>
        /// 購入処理成功時に呼ばれる
        /// </summary>
        /// <param name="i_item">購入商品</param>
        /// <param name="i_receipt">購入情報</param>
        private void DelegateRequestPurchaseSuccess(BillingStoreItem i_item, string i_receipt)
        {
            // Every purchase the store reports as successful goes to server completion. It uses
            // the m_visibleBuyResult left by the last RequestPurchase or RequestRestore.
            StartCoroutine(RequestCompleteBuy(i_item.ProductId, i_receipt));
        }

        /// <summary>
        /// 購入処理キャンセル時に呼ばれる
        /// </summary>
        /// <param name="i_error">エラー結果</param>
        /// <param name="i_response">応答結果</param>
        private void DelegateRequestPurchaseCancel(string i_error, int i_response)
        {
            // The delegate cannot yield, so the server trace runs as a coroutine started through
            // UniRx.
            Observable.FromCoroutine(() => RequestPurchaseCancel(i_error, i_response)).StartAsCoroutine();

        }
        /// <summary>
        /// 購入処理失敗時に呼ばれる
        /// </summary>
        /// <param name="i_error">エラー結果</param>
        /// <param name="i_response">応答結果</param>
        private void DelegateRequestPurchaseFailed(string i_error, int i_response)
        {
            Observable.FromCoroutine(() => RequestPurchaseFailed(i_error, i_response)).StartAsCoroutine();
        }
        /// <summary>
        /// 購入処理キャンセル
        /// </summary>
        /// <param name="i_error">エラー結果</param>
        /// <param name="i_response">応答結果</param>
        /// <returns>処理完了</returns>
        private IEnumerator RequestPurchaseCancel(string i_error, int i_response)
        {
            BillingStore.Instance.LogText = "DelegateRequestPurchaseCancel:" + i_error + " response:" + i_response;
            // A cancellation clears the intent id once the server has accepted the trace.
            yield return StartCoroutine(PurchaseTraceIntentError(ShopDefine.KEY_TRACE_CANCEL_MESSAGE, true));
        }
        /// <summary>
        /// 購入処理エラー
        /// </summary>
        /// <param name="i_error">エラー結果</param>
        /// <param name="i_response">応答結果</param>
        /// <returns>処理完了</returns>
        private IEnumerator RequestPurchaseFailed(string i_error, int i_response)
        {
            BillingStore.Instance.LogText = "DelegateRequestPurchaseFailed:" + i_error + " response:" + i_response;
            // platform別の対応
            if (Application.platform == RuntimePlatform.Android)
            {
                // サーバー移動トレース
                yield return StartCoroutine(PurchaseTraceIntentError(i_error, false));

                CommonDialogOK dialog = CommonDialogManager.Instance.DialogOK;
                dialog.SetAction(null, () =>
                {
                    StartCoroutine(RequestRestore(false));
                });
                dialog.SetInfo(ShopDefine.TEXT_ERROR_BUY_TITLE_ANDROID, ShopDefine.TEXT_ERROR_BUY_MESSAGE_ANDROID);
                dialog.Open(CommonDialogOK.ButtonType.RETRY);
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {

                // サーバー移動トレース
                yield return StartCoroutine(PurchaseTraceIntentError(i_error, true));

                CommonDialogOK dialog = CommonDialogManager.Instance.DialogOK;
                dialog.SetAction(null, null);
                dialog.SetInfo(ShopDefine.TEXT_ERROR_BUY_TITLE_IOS, ShopDefine.TEXT_ERROR_BUY_MESSAGE_IOS);
                dialog.Open(CommonDialogOK.ButtonType.OK);
            }
        }

        /// <summary>
        /// 購入エラーをサーバーへ送信
        /// </summary>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <param name="isDeleteIntentId">送信成功時にintentidを削除するか</param>
        /// <returns>処理完了</returns>
        private IEnumerator PurchaseTraceIntentError(string errorMessage, bool isDeleteIntentId)
        {
            var isFinished = false;
            // The raw store error is wrapped in the ShopDefine trace format before sending.
            var mes = string.Format(ShopDefine.KEY_TRACE_ERROR_MESSAGE, errorMessage);
            ShopManager.Instance.IntentError(IntentId, mes, (error) =>
            {
                if (error != null)
                {
                    ErrorLogging.Instance.OnNetworkErrorFromErrorList(error.Message);
                }
                else if (isDeleteIntentId)
                {
                    IntentId = string.Empty;
                }
                isFinished = true;
                // The loading window closes whether or not the trace failed. This is what closes
                // the window RequestPurchase left open after a cancel or error.
                LoadingWindowManager.Instance.Close();
            });
            while (!isFinished)
            {
                yield return null;
            }
        }
    }
}
