/*
 * Shows one shop product in the detail list and starts its purchase. Initialize stores the item
 * and loads the banner and sell-type sprites. It then reveals only the section that matches the
 * product category; the child named Node stays hidden from Start until Initialize finishes. A buy
 * click runs CheckOverBillingTotal, which registers a purchase intent for the chosen price entry
 * and waits for the callback. It then reports an error, shows the monthly-limit dialog, or hands
 * the product to PurchaseController.
 */
using Alralin.Modules.Data.Enums;
using System;
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Shop
{
    public class ShopDetailListItem : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("バナー")]
        private Image[] m_bunner = null;

        [SerializeField]
        [Tooltip("売り方アイコン")]
        private Image m_sellTypeIcon = null;

        [SerializeField]
        [Tooltip("詳細ボタン")]
        private Button m_btnDetail = null;

        [SerializeField]
        [Tooltip("カードパックルート")]
        private GameObject m_rootCardPack = null;

        [SerializeField]
        [Tooltip("カードパック購入ボタン")]
        private Button[] m_btnCardPackBuy = null;

        [SerializeField]
        [Tooltip("カードセットルート")]
        private GameObject m_rootCardSet = null;

        [SerializeField]
        [Tooltip("カードセット購入ボタン")]
        private Button m_btnCardSetBuy = null;

        [SerializeField]
        [Tooltip("ストーリールート")]
        private GameObject m_rootStory = null;

        [SerializeField]
        [Tooltip("ストーリー購入ボタン")]
        private Button m_btnStoryBuy = null;

        [SerializeField]
        [Tooltip("ストーリー購入済み")]
        private Image m_storyBought = null;

        [SerializeField]
        [Tooltip("ストーリー再生ボタン")]
        private Button m_btnStory = null;

        [SerializeField]
        [Tooltip("課金上限チェック")]
        private BillingTotalAnnounceController m_billingTotalCtrl = null;

        /// <summary>
        /// Product shown by this row; Initialize sets it and the click handlers read it, so
        /// Initialize must have run before any click.
        /// </summary>
        private ShopDefine.Item m_item;

        /// <summary>
        /// Hiding the Node child keeps the row laid out but blank until Initialize turns it back on
        /// at its end.
        /// </summary>
        private void Start()
        {
            // 最初は非表示にして描画領域を造る
            this.SetVisibleMySelf(false);
        }

        /// <summary>
        /// Each sprite load is awaited in turn, so the row becomes visible only after the banners
        /// and the sell-type icon are set.
        /// </summary>
        public IEnumerator Initialize(ShopDefine.Item i_item, ProductCategory i_category )
        {
            this.m_item = i_item;

            //リストアイテムの背景を変更
            yield return StartCoroutine(this.ChangeBunner());

            //売り方アイコンを更新
            bool visibleSellTypeIcon = m_item.SellType == ShopDefine.SellType.None ? false : true;
            this.m_sellTypeIcon.gameObject.SetActive(visibleSellTypeIcon);
            if (visibleSellTypeIcon)
            {
                // The sprite name is built from the numeric value of SellType; for None the icon
                // is hidden and nothing is loaded.
                var spriteName = string.Format(ShopDefine.TEXTURE_SELL_TYPE_ICON, (int)this.m_item.SellType);
                yield return General.TextureAtlasManager.Instance.SetSprite(ShopDefine.TEXTURE_ATLAS_PATH, spriteName, sp =>
                {
                    this.m_sellTypeIcon.sprite = sp;
                });
            }

            // 各アイテムを表示
            m_rootCardPack.SetActive(false);
            m_rootCardSet.SetActive(false);
            m_rootStory.SetActive(false);

            // All three sections were switched off just above, so only the matching branch turns
            // one back on; any other category leaves every section hidden.
            if (i_category == ProductCategory.CardPack)
            {
                m_rootCardPack.SetActive(true);

                // カードパックのボタン表示設定
                var listCount = this.m_item.PriceDataList.Count;
                // Slot i is shown with PriceDataList[i]'s count and price while i is below the
                // list size, and hidden otherwise. For example, with two price entries and three
                // slots, buttons 0 and 1 show and button 2 hides. m_btnCardPackBuy needs at least
                // PRODUCT_ID_NUM buttons, and price entries past that count get no button.
                for ( int i = 0; i < ShopDefine.PRODUCT_ID_NUM; i++ )
                {
                    if (i < listCount)
                    {
                        this.m_btnCardPackBuy[i].gameObject.SetActive(true);
                        this.m_btnCardPackBuy[i].gameObject.GetComponentInChildren<Text>().text = string.Format(ShopDefine.TEXT_MONEY_UNIT_CARD_PACK, this.m_item.PriceDataList[i].Num, this.m_item.PriceDataList[i].Price);
                    }
                    else
                    {
                        this.m_btnCardPackBuy[i].gameObject.SetActive(false);
                    }
                }
            }
            else if (i_category == ProductCategory.CardSet)
            {
                m_rootCardSet.SetActive(true);
                // Card sets show only the first price entry, so PriceDataList must hold at least
                // one element here.
                m_btnCardSetBuy.gameObject.GetComponentInChildren<Text>().text = string.Format(ShopDefine.TEXT_MONEY_UNIT_CARD_SET, this.m_item.PriceDataList[0].Price);
            }
            else if (i_category == ProductCategory.Story)
            {
                m_rootStory.SetActive(true);

                // The bought state picks the controls: an unbought story shows the buy button, and
                // a bought one shows the bought mark and play button instead.
                m_btnStoryBuy.gameObject.SetActive(!m_item.IsBuy);
                m_btnStoryBuy.gameObject.GetComponentInChildren<Text>().text = string.Format(ShopDefine.TEXT_MONEY_UNIT_CARD_STORY, this.m_item.PriceDataList[0].Price);

                m_storyBought.gameObject.SetActive(m_item.IsBuy);
                m_btnStory.gameObject.SetActive(m_item.IsBuy);
            }

            //描画領域を造り終えたので表示
            this.SetVisibleMySelf(true);
        }

        private void SetVisibleMySelf(bool i_visible)
        {
            // Looks up the child named Node by name, so the prefab must contain it; that child
            // holds everything visible in the row.
            gameObject.transform.FindChild("Node").gameObject.SetActive(i_visible);
        }

        /// <summary>
        /// パックアイテムの背景図を変更する
        /// </summary>
        private IEnumerator ChangeBunner()
        {
            // A missing pack ends only this coroutine; Initialize carries on and the banners keep
            // their current sprites.
            var packInfo = Alralin.Modules.Managers.StaticDataManager.Instance.GetPack(m_item.PackId);
            if (packInfo == null)
            {
                Debug.Log("[E]パック情報を取得できませんでした。 PackId:" + m_item.PackId);
                yield break;
            }
            var iconId = packInfo.IconId;
            var packIconPath = string.Format(ShopDefine.TEXTURE_ATLAS_BUNNER_PATH, iconId);
            var index = 0;
            // index rises with i, so banner image i receives sprite number i from the pack's
            // atlas; for example, the third image gets sprite 2.
            for ( var i = 0; i < m_bunner.Length; i++ )
            {
                var bunner = m_bunner[i];
                var spriteName = string.Format(ShopDefine.TEXTURE_BUNNER_SPRITE_NO, index++);
                // The lambda captures the per-iteration local bunner, so each callback writes to
                // its own image.
                yield return General.TextureAtlasManager.Instance.SetSprite(packIconPath, spriteName, sp =>
                {
                    bunner.sprite = sp;
                });
            }
        }

        public void OnClickDetail()
        {
            // The dialog comes from a shared manager, so its actions are set to null before this
            // product's name and DetailUrl are applied.
            var dialog = General.CommonDialogManager.Instance.DialogAnnouncement;
            dialog.SetAction(null, null);
            dialog.SetInfo(this.m_item.ProductName, this.m_item.DetailUrl, TextAnchor.UpperLeft);
            dialog.Open();
        }

        public void OnClickStory()
        {
            Debug.Log("OnClickStory");
        }

        /// <summary>
        /// i_index selects the PriceDataList entry whose product is bought.
        /// </summary>
        public void OnClickSelectProduct(int i_index)
        {
            Debug.Log("OnClickSelectProduct:" + i_index);
            
            // 課金上限チェックからの内購作成をコルーチン化
            Observable.FromCoroutine(() => this.CheckOverBillingTotal(i_index)).StartAsCoroutine();

        }

        // 課金上限チェックしてからの課金作成プロセス
        private IEnumerator CheckOverBillingTotal(int i_index)
        {
            // The loading window stays open until the intent callback arrives, and it is closed
            // before either result is examined.
            General.LoadingWindowManager.Instance.Open(General.LoadingWindowManager.OpenType.CONNECTING);

            // 商品チェック用のプロパティを作成 with callback
            bool isFinished = false;
            Exception ex = null;
            string productId = this.m_item.PriceDataList[i_index].ProductId;
            // Only the iPhone player maps to iOS; every other platform, the editor included,
            // registers as Android.
            var storeType = Application.platform == RuntimePlatform.IPhonePlayer ? StoreType.iOS : StoreType.Android;
            // The callback records the error and stores the returned intent id on the shared
            // PurchaseController before it raises isFinished, so both are set when the wait loop
            // exits.
            Alralin.Modules.Managers.ShopManager.Instance.RegisterIntent(productId, storeType, (intentId, error) => {
                ex = error;
                PurchaseController.Instance.IntentId = intentId;
                isFinished = true;

                Debug.Log("CheckOverBillingTotal ShopMonthSpent:" + Alralin.Modules.Managers.UserDataManager.Instance.User.ShopMonthSpent);
            });

            // コールバックが返却されるの待つ
            while (!isFinished)
            {
                // Polls once per frame until the callback sets isFinished.
                yield return null;
            }

            General.LoadingWindowManager.Instance.Close();

            // インテント作成 error 確認
            if (ex != null)
            {
                // A failed request reports its message and stops here, so no purchase starts.
                SingletonMonoBehaviour<General.ErrorLogging>.Instance.OnNetworkErrorFromErrorList(ex.Message);
                yield break;
            }

            // 月間課金上限を超えているかどうか
            if (string.IsNullOrEmpty(PurchaseController.Instance.IntentId))
            {
                // A call with no error but an empty intent id counts as the monthly spending limit
                // being reached, so only a close dialog is shown.
                var dialogOK = General.CommonDialogManager.Instance.DialogOK;
                dialogOK.SetInfo(ShopDefine.TEXT_DIALOG_BILLING_TOTAL_OVER_TITLE, ShopDefine.TEXT_DIALOG_BILLING_TOTAL_OVER_TEXT);
                dialogOK.SetAction(null, null);
                dialogOK.Open(General.CommonDialogOK.ButtonType.CLOSE);
            }
            else
            {
                // With an intent id in place, the purchase request starts for this entry's product
                // id and quantity; it runs on this component and is not awaited.
                StartCoroutine(PurchaseController.Instance.RequestPurchase(this.m_item.PriceDataList[i_index].ProductId, this.m_item.PriceDataList[i_index].Num));
            }
        }

    }
}
