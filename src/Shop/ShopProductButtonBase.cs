/*
 * Base class for a product button. Initialize stores the item, logs its pack id and runs
 * OnInitialize, which by default makes a click call the given callback with that item. Open and
 * Close show or hide the button through overridable hooks, and OnClick, OnSelect and OnStateChange
 * are empty here for subclasses to fill in.
 */
namespace Shop
{
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;

    /// <summary>
    /// 商品ボタン
    /// </summary>
    public class ShopProductButtonBase : MonoBehaviour
    {
        /// <summary>
        /// 情報
        /// </summary>
        protected ShopDefine.Item m_ItemInfo;

        /// <summary>
        /// 初期化
        /// </summary>
        public IEnumerator Initialize(ShopDefine.Item itemParam, UnityEngine.Events.UnityAction<ShopDefine.Item> callBack)
        {
            m_ItemInfo = itemParam;
            Debug.Log("<color=white>ShopProductButtonBase Initialize : PackId " + m_ItemInfo.PackId + "</color>");

            yield return StartCoroutine(OnInitialize(callBack));
        }

        /// <summary>
        /// 初期化
        /// </summary>
        protected virtual IEnumerator OnInitialize(UnityEngine.Events.UnityAction<ShopDefine.Item> callBack)
        {
            Button button = GetComponent<Button>();
            // Clearing first means initializing the same button again replaces its listener
            // instead of adding a second one.
            button.onClick.RemoveAllListeners();

            // The lambda reads m_ItemInfo at click time, so it reports whichever item Initialize
            // set last.
            button.onClick.AddListener(() => callBack(m_ItemInfo));
            yield break;
        }

        /// <summary>
        /// ボタンを開く
        /// </summary>
        public void Open()
        {
            // Initialize must have run first, since this reads m_ItemInfo.
            Debug.Log("<color=white>ShopProductButtonBase Open : PackId " + m_ItemInfo.PackId + "</color>");
            OnOpen();
        }

        /// <summary>
        /// 継承側を開く
        /// </summary>
        protected virtual void OnOpen()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// ボタンを閉じる。
        /// </summary>
        public void Close()
        {
            Debug.Log("<color=white>ShopProductButtonBase Close : PackId " + m_ItemInfo.PackId + "</color>");

            OnClose();
        }

        /// <summary>
        /// 継承側を閉じる。
        /// </summary>
        protected virtual void OnClose()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// クリック時
        /// </summary>
        public virtual void OnClick()
        {
        }

        /// <summary>
        /// 選択した時
        /// </summary>
        public virtual void OnSelect()
        {
        }

        /// <summary>
        /// ステート変更時
        /// </summary>
        /// <param name="value">true:Onステート , false:Offステート</param>
        public virtual void OnStateChange(bool value)
        {
        }
    }
}
