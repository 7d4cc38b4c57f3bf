/*
 * Controls a looping, reusable list of shop item details, with a back button, an age check and a
 * web view page. Initialize clears the content, stores the items, the category and a starting
 * offset, hooks OnActionUpdateItem into the loop controller and sets up the infinite scroll.
 * Whenever a slot must be filled, the slot number plus the offset is wrapped into the item range,
 * and that item initializes the slot. The back button is a clone made on first use, and its click
 * action is replaced on every call.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

using Alralin.Modules.Data.Enums;
using General;

namespace Shop
{
    /// <summary>
    /// ショップ詳細リスト制御クラス
    /// </summary>
    public class ShopDetailList : MonoBehaviour
    {
        /// <summary>
        /// ショップ詳細リストアイテムのプレハブ
        /// </summary>
        [SerializeField, Tooltip("ショップ詳細リストアイテムのプレハブ")]
        private GameObject m_shopDetailItemPrefab;

        /// <summary>
        /// ビューポートのコンテンツオブジェクト
        /// </summary>
        [SerializeField, Tooltip("ビューポートのコンテンツオブジェクト")]
        private GameObject m_viewportContens;

        /// <summary>
        /// 再利用スクロール
        /// </summary>
        [SerializeField, Tooltip("再利用スクロール")]
        private DeckEdit.InfiniteScroll m_infiniteScroll;

        /// <summary>
        /// リストアイテムのループ制御
        /// </summary>
        [SerializeField, Tooltip("リストアイテムのループ制御")]
        private ShopDetailListItemControllerLoop m_itemInfinite;

        /// <summary>
        /// バックボタン
        /// </summary>
        [SerializeField, Tooltip("バックボタン")]
        private Button m_btnBack;

        /// <summary>
        /// クローンバック制御ボタン
        /// </summary>
        private Button m_cloneBtnBack;

        /// <summary>
        /// 特定商取引法ボタン
        /// </summary>
        [SerializeField, Tooltip("特定商取引法ボタン")]
        private Button m_btnTokusyo;

        /// <summary>
        /// 年齢認証コントローラー
        /// </summary>
        [SerializeField, Tooltip("年齢認証コントローラー")]
        private AgeAuthController m_ageAuthController;

        /// <summary>
        /// スクロールを有効にするアイテム数の境界
        /// </summary>
        private static readonly int ENABLE_SCROLL_BORDER = 1;

        /// <summary>
        /// アイテムリスト
        /// </summary>
        private List<ShopDefine.Item> m_itemList;

        /// <summary>
        /// カテゴリー
        /// </summary>
        private ProductCategory m_category;

        /// <summary>
        /// 開始時のアイテムの数
        /// </summary>
        private int m_baseNo;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="i_itemList"></param>
        /// <param name="i_category"></param>
        /// <param name="i_itemCount"></param>
        /// <param name="i_enableScroll"></param>
        public void Initialize(List<ShopDefine.Item> i_itemList, ProductCategory i_category, int i_itemCount, bool i_enableScroll = false)
        {
            this.Reset();

            this.m_category = i_category;
            this.m_itemList = i_itemList;
            this.m_baseNo = i_itemCount;

            // Plain assignment replaces any earlier handler, so calling Initialize again does not
            // stack callbacks.
            this.m_itemInfinite.OnActionUpdateItem = this.OnActionUpdateItem;

            var n = 0;
            var connt = this.m_itemList.Count - n;
            // n is 0, so connt is just the item count. Scrolling needs the caller's flag and more
            // than ENABLE_SCROLL_BORDER (1) items. For example, 1 item with the flag true gives
            // false, and 2 items give true.
            var enableScroll = !(connt <= ENABLE_SCROLL_BORDER) && i_enableScroll ? true : false;
            this.m_infiniteScroll.Setup(enableScroll);
        }

        /// <summary>
        /// 年齢認証表示
        /// </summary>
        public void CheckAgeAuth()
        {
            this.m_ageAuthController.AnnounceAgeAuth(true);
        }

        /// <summary>
        /// リセット
        /// </summary>
        private void Reset()
        {
            foreach (Transform n in m_viewportContens.transform)
            {
                // Destroy is deferred to the end of the frame, so these children still exist for
                // the rest of this frame.
                Destroy(n.gameObject);
            }
        }

        /// <summary>
        /// ループアイテム更新
        /// </summary>
        /// <param name="i_itemCount"></param>
        /// <param name="i_obj"></param>
        private void OnActionUpdateItem(int i_itemCount, GameObject i_obj)
        {
            var er = 0;
            var count = this.m_itemList.Count - er;
            // The slot number is shifted by the starting offset and wrapped, so slot 0 shows item
            // m_baseNo modulo the item count.
            var no = this.CalcIndex(i_itemCount, this.m_baseNo, count);
            var itemCnt = i_obj.GetComponentInChildren<ShopDetailListItem>();
            var item = this.m_itemList[no];

            // The coroutine runs on this component, so deactivating or destroying this object
            // stops a slot's initialization partway.
            this.StartCoroutine(itemCnt.Initialize(item, this.m_category));

            // Logs the slot name, the resolved index and the product name on every slot refresh.
            string s = String.Format("Detail{0}:{1}:{2}", i_obj.name, no, item.ProductName);
            UnityEngine.Debug.Log(s);
        }

        /// <summary>
        /// ループインデックス計算
        /// </summary>
        /// <param name="i_no"></param>
        /// <param name="i_base"></param>
        /// <param name="i_ltemNum"></param>
        /// <returns></returns>
        int CalcIndex(int i_no, int i_base, int i_ltemNum)
        {
            // Wraps i_no + i_base into 0 to i_ltemNum-1. For 5 items, 7 gives 2, -7 gives 3 and -5
            // gives 0. With 0 items every call throws DivideByZeroException.
            var ret = i_no + i_base;
            if (ret < 0)
            {
                // C# % keeps the dividend's sign, so -7 % 5 is -2, and the item count is added
                // back to reach 3.
                ret %= i_ltemNum;
                if (ret != 0)
                {
                    ret += i_ltemNum;
                }
            }
            else
            {
                if (ret >= i_ltemNum)
                {
                    ret %= i_ltemNum;
                }
            }
            return ret;
        }

        /// <summary>
        /// バックボタンセット
        /// </summary>
        /// <param name="i_action"></param>
        public void SetButtonBack(UnityAction i_action)
        {
            //　クローンボタン作成
            if (this.m_cloneBtnBack == null)
            {
                // The clone is made only on the first call, and later calls reuse it.
                this.m_cloneBtnBack = this.gameObject.CreateAddChild(this.m_btnBack.gameObject, false).GetComponent<Button>();
            }
            // Clearing first makes only the latest action run on click. RemoveAllListeners leaves
            // inspector-assigned persistent listeners in place.
            this.m_cloneBtnBack.onClick.RemoveAllListeners();
            this.m_cloneBtnBack.onClick.AddListener(i_action);
        }

        /// <summary>
        /// 特定商取引法ボタン押下
        /// </summary>
        public void OnClickButtonTokusyo()
        {
            // ネットワーク接続状況判定
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                // ネットワーク接続エラー表示
                var dlgOk = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogOK;
                // With no network, an error dialog with a close button is shown instead of the web
                // page.
                dlgOk.SetInfo(ErrorLoggingDefine.networkErrorTitle, ErrorLoggingDefine.networkErrorMessage);
                dlgOk.Open(CommonDialogOK.ButtonType.CLOSE);
            }
            else
            {
                // ウエブビューで特定商取引法表示
                var webView = SingletonMonoBehaviour<WebViewController>.Instance;
                webView.Initialize();
                webView.SetLoadURL(ShopDefine.URL_PATH_TOKUSYO);
                webView.SetFullScreen();
                webView.Open();
            }
        }
    }
}
