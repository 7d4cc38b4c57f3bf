/*
 * Fills the card-pack detail panel each time it opens. It sets the banner sprite for the pack id,
 * shows or hides the sell-type icon, lays out the purchase buttons and wires the detail-link
 * button. Purchase buttons are pooled under m_RootBuyButton; the pool grows to match the price
 * list and never shrinks, and buttons beyond the current item's price count stay hidden. Each
 * visible button shows a count and price and, when clicked, passes its index to the base
 * OnClickSelectProduct. The pack whose id equals ShopDefine.FREE_PACK_ID gets a single free
 * button, which opens an offer view, instead of price buttons.
 */
namespace Shop
{
    using System.Collections.Generic;
    using Alralin.Modules.Data.interfaces;
    using Alralin.Modules.Managers;
    using Alralin.Modules.Data.Enums;
    using General;
    using UnityEngine;
    using UnityEngine.UI;
    using System;
    using UniRx;

    /// <summary>
    /// カードパックの商品詳細
    /// </summary>
    public class ShopDetailCardPack : ShopDetailBase
    {
        [UnityEngine.Tooltip("購入ボタンプレハブ")]
        [SerializeField]
        private GameObject m_BuyButtonPrefab;
        [UnityEngine.Tooltip("無料で獲得ボタンプレハブ")]
        [SerializeField]
        private GameObject m_FreeButtonPrefab;
        [UnityEngine.Tooltip("バナー")]
        [SerializeField]
        private Image m_Bunner;
        [UnityEngine.Tooltip("売り方アイコン")]
        [SerializeField]
        private Image m_SellTypeIcon;
        [UnityEngine.Tooltip("詳細ボタン")]
        [SerializeField]
        private Button m_BtnDetail;
        [UnityEngine.Tooltip("購入ボタンルート")]
        [SerializeField]
        private GameObject m_RootBuyButton;

        /// <summary>
        /// Banner sprites keyed by pack id; SetBunner logs and skips the assignment when an id has
        /// no entry.
        /// </summary>
        private Dictionary<int, Sprite> m_BannerImages = new Dictionary<int, Sprite>();
        /// <summary>
        /// Single shared free button, created inside CreateBuyButton, so it exists only after that
        /// method has run once.
        /// </summary>
        private Button m_FreeButton;
        private Dictionary<ShopDefine.SellType, Sprite> m_SaleImages = new Dictionary<ShopDefine.SellType, Sprite>(); //売り方アイコン
        private List<Button> m_BuyButtons = new List<Button>(); //購入ボタン

        /// <summary>
        /// 継承側詳細を開く
        /// </summary>
        protected override void OnOpen()
        {
            // Each step reads m_ItemInfo, which the base Open sets just before calling this hook.
            SetBunner();
            SetSellIcon();
            SetBuyButton();
            SetDetailButton();
        }
            
        /// <summary>
        /// 継承側詳細を閉じる
        /// </summary>
        protected override void OnClose()
        {

        }
            
        /// <summary>
        /// 購入ボタン作成
        /// </summary>
        /// <param name="num"></param>
        private void CreateBuyButton(int num)
        {
            // New buttons are added hidden; SetBuyButton turns on only the ones it fills.
            if (m_BuyButtonPrefab != null)
            {
                for (int i = 0; i < num; i++)
                {
                    var button = UnityEx.CreateAddChild(m_RootBuyButton, m_BuyButtonPrefab).GetComponent<Button>();
                    button.gameObject.SetActive(false);
                    m_BuyButtons.Add(button);
                }
            }
            else
                Debug.Log("<color=red>BuyButtonPrefabがnull</color>");
            
            // The free button is created only once, starts hidden, and is kept in m_FreeButton.
            if (m_FreeButtonPrefab != null)
            {
                if (m_FreeButton == null)
                {
                    m_FreeButton = UnityEx.CreateAddChild(m_RootBuyButton, m_FreeButtonPrefab).GetComponent<Button>();
                    m_FreeButton.gameObject.SetActive(false);
                }
            }
            else
                Debug.Log("<color=red>FreeButtonPrefabがnull</color>");
        }
        /// <summary>
        /// バナーの設定
        /// </summary>
        private void SetBunner()
        {
            // A missing entry leaves the previous banner sprite in place rather than clearing it.
            if (!m_BannerImages.ContainsKey(m_ItemInfo.PackId))
            {
                Debug.Log("<color=red>PackId " + m_ItemInfo.PackId + " の画像データを読み込んでいない</color>");
                return;
            }
            
            m_Bunner.sprite = m_BannerImages[m_ItemInfo.PackId];
        }

        /// <summary>
        /// 売り方アイコンの設定
        /// </summary>
        private void SetSellIcon()
        {
            if (m_SellTypeIcon == null)
                return;

            // SellType.None hides the icon; any other value shows it with the sprite stored in
            // m_SaleImages for that type.
            var isActive = (m_ItemInfo.SellType == ShopDefine.SellType.None) ? false : true;
            m_SellTypeIcon.gameObject.SetActive(isActive);
            if (isActive)
                m_SellTypeIcon.sprite = m_SaleImages[m_ItemInfo.SellType];
        }

        /// <summary>
        /// 購入ボタンの設定
        /// </summary> 
        private void SetBuyButton()
        {
            // All buttons are hidden first so that no stale buttons remain from a previously
            // opened item; e.g. after a 3-price item, opening a 2-price one leaves the third
            // pooled button hidden.
            foreach(Button button in m_BuyButtons)
            {

                button.gameObject.SetActive(false);
            }
            if (m_FreeButton != null)
                m_FreeButton.gameObject.SetActive(false);

            var isFree = (m_ItemInfo.PackId == ShopDefine.FREE_PACK_ID);
            if (isFree == false)
            {
                int num = m_ItemInfo.PriceDataList.Count;
                if(num > m_BuyButtons.Count)
                {
                    // Only the shortfall is created: with 2 pooled buttons and 5 prices, 3 more
                    // are added.
                    CreateBuyButton(num - m_BuyButtons.Count);
                }
                for (int i = 0; i < m_BuyButtons.Count; i++)
                {
                    if (i < num)
                    {
                        m_BuyButtons[i].gameObject.SetActive(true);
                        // Pooled buttons are reused across items, so old listeners are cleared
                        // first; otherwise one click would fire once for every earlier binding.
                        m_BuyButtons[i].onClick.RemoveAllListeners();
                        m_BuyButtons[i].gameObject.GetComponentInChildren<Text>().text = string.Format(ShopDefine.TEXT_MONEY_UNIT_CARD_PACK, m_ItemInfo.PriceDataList[i].Num, m_ItemInfo.PriceDataList[i].Price);
                        // The index is copied on each iteration so each lambda keeps its own value
                        // instead of sharing the loop variable.
                        var index = i;
                        m_BuyButtons[i].onClick.AddListener(() => OnClickSelectProduct(index));
                    }
                }
            }
            else if(m_FreeButton!=null)
            {
                // The free button follows the same clear-then-bind pattern, so repeated opens
                // leave only one offer listener.
                m_FreeButton.onClick.RemoveAllListeners();
                m_FreeButton.onClick.AddListener(() => NoahManager.Instance.ShowOfferView());
                m_FreeButton.gameObject.GetComponentInChildren<Text>().text = ShopDefine.TEXT_FREE_PACK_TEXT;
                m_FreeButton.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 詳細ボタンの設定
        /// </summary>
        private void SetDetailButton()
        {
            //詳細ボタンの設定
            if (m_BtnDetail == null)
                return;

            m_BtnDetail.onClick.RemoveAllListeners();
            // The button is visible only when the item has a detail URL, but its listener is
            // attached either way.
            m_BtnDetail.gameObject.SetActive(!string.IsNullOrEmpty(m_ItemInfo.DetailUrl));
            // The URL is read at click time, from whichever item m_ItemInfo holds at that moment.
            m_BtnDetail.onClick.AddListener(() =>
            {
                //ウエッブビュー
                WebViewController webView = WebViewController.Instance;
                webView.Initialize();
                webView.SetLoadURL(m_ItemInfo.DetailUrl);
                webView.SetFullScreen();
                webView.Open();
            });
        }
    }
}
