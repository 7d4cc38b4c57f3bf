/*
 * Base class for a category's product list. Initialize stores the paired detail panel and the
 * launch parameters, then runs the OnInitialize hook, which does nothing here. Open and Close log
 * the category and show or hide the list through overridable hooks. ScrollUpdate, OnSelect and
 * OnScrollDragEnd are empty here, so subclasses can react to scrolling, selection and the end of a
 * drag.
 */
namespace Shop
{
    using System.Collections;
    using System.Collections.Generic;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// ショップ商品リストの基底クラス
    /// </summary>
    public abstract class ShopListBase : MonoBehaviour
    {
        [UnityEngine.Tooltip("商品ボタンプレハブ")]
        [SerializeField]
        protected ShopProductButtonBase m_ProductButtonPrefab;

        /// <summary>
        /// 商品詳細
        /// </summary>
        protected ShopDetailBase m_ShopDetail;
        /// <summary>
        /// スクロールコントローラー
        /// </summary>
        protected ShopScrollController m_Scroll;
        /// <summary>
        /// スクロールコンテンツ
        /// </summary>
        protected GameObject m_ScrollContent;
        /// <summary>
        /// 起動パラメータ
        /// </summary>
        protected ShopDefine.Param m_ShopParam;

        /// <summary>
        /// Product buttons in display order; ShopListCardPack indexes into this list to choose and
        /// scroll to a selection.
        /// </summary>
        protected List<ShopProductButtonBase> m_Buttons = new List<ShopProductButtonBase>();

        /// <summary>
        /// スクロールアップデート
        /// </summary>
        public virtual void ScrollUpdate()
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public IEnumerator Initialize(ShopDetailBase detailObject, ShopDefine.Param shopParam)
        {
            m_ShopDetail = detailObject;
            m_ShopParam = shopParam;
            Debug.Log("<color=white>ShopListBase Initialize : Category " + m_ShopParam.Category + "</color>");

            // The caller's coroutine resumes only after the subclass hook has finished.
            yield return StartCoroutine(OnInitialize());
        }

        /// <summary>
        /// 継承側初期化
        /// </summary>
        protected virtual IEnumerator OnInitialize()
        {
            yield break;
        }

        /// <summary>
        /// リストを開く
        /// </summary>
        public void Open()
        {
            // m_ShopParam must have been set by Initialize before Open or Close, since both read
            // its category for logging.
            Debug.Log("<color=white>ShopListBase Open : Category " + m_ShopParam.Category + "</color>");
            OnOpen();
        }

        /// <summary>
        /// 継承側リストを開く
        /// </summary>
        protected virtual void OnOpen()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// リストを閉じる
        /// </summary>
        public void Close()
        {
            Debug.Log("<color=white>ShopListBase Close : Category " + m_ShopParam.Category + "</color>");
            OnClose();
        }

        /// <summary>
        /// 継承側リストを閉じる
        /// </summary>
        protected virtual void OnClose()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// 選択した時
        /// </summary>
        public virtual void OnSelect(ShopProductButtonBase selectButton)
        {
        }

        /// <summary>
        /// スクロールを離した時
        /// </summary>
        public virtual void OnScrollDragEnd()
        {
        }
    }
}
