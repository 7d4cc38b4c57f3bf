/*
 * Base class for the product detail panel. Initialize keeps a link to the product list and runs
 * the subclass hook. Open stores the chosen item, shows the panel and calls OnOpen, and Close
 * calls OnClose before hiding the panel. Purchase buttons call OnClickSelectProduct with an index
 * into the item's price list. That index drives a coroutine that registers a purchase intent for
 * the product on the current store and waits for the reply under a connecting indicator. It then
 * reports a network error, shows a billing-limit dialog, or starts the purchase.
 */
namespace Shop
{
    using System.Collections;
    using Alralin.Modules.Data.interfaces;
    using Alralin.Modules.Data.Enums;
    using Alralin.Modules.Managers;
    using General;
    using UniRx;
    using UnityEngine;

    /// <summary>
    /// 商品詳細
    /// </summary>
    public abstract class ShopDetailBase : MonoBehaviour
    {
        /// <summary>
        /// リスト
        /// </summary>
        protected ShopListBase m_ShopList;
        /// <summary>
        /// 情報
        /// </summary>
        protected ShopDefine.Item m_ItemInfo;

        /// <summary>
        /// 初期化
        /// </summary>
        public IEnumerator Initialize(ShopListBase shopList, ShopDefine.Param shopParam)
        {
            Debug.Log("<color=white>ShopDetailBase Initialize : Category " + shopParam.Category + "</color>");

            m_ShopList = shopList;

            yield return StartCoroutine(OnInitialize(shopParam));
        }

        /// <summary>
        /// 継承側初期化
        /// </summary>
        protected virtual IEnumerator OnInitialize(ShopDefine.Param shopParam)
        {
            yield break;
        }

        /// <summary>
        /// 詳細を開く
        /// </summary>
        public void Open(ShopDefine.Item itemParam)
        {
            gameObject.SetActive(true);
            // Close and the purchase flow both read this item, so Open has to run before them.
            m_ItemInfo = itemParam;

            Debug.Log("<color=white>ShopDetailBase Open : PackId " + m_ItemInfo.PackId + "</color>");

            OnOpen();
        }

        /// <summary>
        /// 継承側詳細を開く
        /// </summary>
        protected virtual void OnOpen()
        {
        }

        /// <summary>
        /// 詳細を閉じる
        /// </summary>
        public void Close()
        {
            Debug.Log("<color=white>ShopDetailBase Close: PackId " + m_ItemInfo.PackId + "</color>");

            // The subclass hook runs while the panel is still active, before it is hidden.
            OnClose();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 継承側詳細を閉じる
        /// </summary>
        protected virtual void OnClose()
        {

        }
        
        /// <summary>
        /// i_index selects an entry of m_ItemInfo.PriceDataList, and the check's result is not
        /// awaited here.
        /// </summary>
        public void OnClickSelectProduct(int i_index)
        {
            Debug.Log("OnClickSelectProduct:" + i_index);
            Observable.FromCoroutine(() => CheckOverBillingTotal(i_index)).StartAsCoroutine();
        }
        
        IEnumerator CheckOverBillingTotal(int i_index)
        {
            LoadingWindowManager.Instance.Open(LoadingWindowManager.OpenType.CONNECTING);
            bool isFinished = false;
            System.Exception ex = null;
            string productId = m_ItemInfo.PriceDataList[i_index].ProductId;
            // Any platform other than the iPhone player, including the editor, is registered as
            // Android.
            StoreType storeType = (Application.platform == RuntimePlatform.IPhonePlayer)
                ? StoreType.iOS
                : StoreType.Android;
            // The callback only stores its results, in locals and on the purchase controller, so
            // the coroutine waits for it by polling isFinished once per frame.
            ShopManager.Instance.RegisterIntent(productId,storeType, (intentId, error) =>
            {
                ex = error;
                PurchaseController.Instance.IntentId = intentId;
                isFinished = true;
                Debug.Log("CheckOverBillingTotal ShopMonthSpent:" + UserDataManager.Instance.User.ShopMonthSpent);
            });
            
            while (!isFinished)
            {
                yield return null;
            }
            // The loading window is closed before any outcome is handled, so the error, dialog or
            // purchase flow appears without it.
            LoadingWindowManager.Instance.Close();
            if (ex != null)
            {
                ErrorLogging.Instance.OnNetworkErrorFromErrorList(ex.Message);
            }
            else if (string.IsNullOrEmpty(PurchaseController.Instance.IntentId))
            {
                // No error but an empty intent id is treated as the monthly billing total being
                // exceeded: an OK dialog with the over-limit text is shown and nothing is bought.
                var okDialog = CommonDialogManager.Instance.DialogOK;
                okDialog.SetInfo(ShopDefine.TEXT_DIALOG_BILLING_TOTAL_OVER_TITLE, ShopDefine.TEXT_DIALOG_BILLING_TOTAL_OVER_TEXT);
                okDialog.SetAction(null, null);
                okDialog.Open(CommonDialogOK.ButtonType.CLOSE);
            }
            else
            {
                // A non-empty intent id leads to the purchase request for the same product and its
                // Num, run as a coroutine on this component.
                StartCoroutine(PurchaseController.Instance.RequestPurchase (m_ItemInfo.PriceDataList[i_index].ProductId, m_ItemInfo.PriceDataList[i_index].Num));
            }
        }
    }
}
