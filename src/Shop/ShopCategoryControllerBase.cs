/*
 * Drives one shop category screen. Initialize stores the launch parameters and runs OnInitialize,
 * which creates the detail and list prefabs as children and then initializes both together, giving
 * each a reference to the other and the same parameters. Open and Close expect Initialize to have
 * run first, because they read m_ShopParam and act on the children it creates. Opening shows this
 * object and opens only the list; closing hides it and closes both list and detail. Subclasses
 * change behaviour by overriding the OnInitialize, OnOpen and OnClose hooks.
 */
namespace Shop
{
    using System.Collections;
    using UnityEngine;
    using UniRx;

    /// <summary>
    /// ショップ共通のカテゴリー
    /// </summary>
    public abstract class ShopCategoryControllerBase : MonoBehaviour
    {
        /// <summary>
        /// Instantiated once as a child during OnInitialize to show this category's products.
        /// </summary>
        [UnityEngine.Tooltip("リストプレハブ")]
        [SerializeField]
        protected ShopListBase m_ShopListPrefab;
        [UnityEngine.Tooltip("商品詳細プレハブ")]
        [SerializeField]
        protected ShopDetailBase m_ShopDetailPrefab;

        /// <summary>
        /// 商品リスト
        /// </summary>
        protected ShopListBase m_ShopList;
        /// <summary>
        /// 商品詳細
        /// </summary>
        protected ShopDetailBase m_ShopDetail;
        /// <summary>
        /// 起動パラメータ
        /// </summary>
        protected ShopDefine.Param m_ShopParam;

        /// <summary>
        /// 初期化
        /// </summary>
        public IEnumerator Initialize(ShopDefine.Param shopParam)
        {
            m_ShopParam = shopParam;
            Debug.Log("<color=white>ShopCategoryControllerBase Initialize : Category " + m_ShopParam.Category + "</color>");
            // With the base OnInitialize, the caller's coroutine resumes only after both children
            // have finished initializing.
            yield return StartCoroutine(OnInitialize());
        }

        /// <summary>
        /// 継承側初期化
        /// </summary>
        protected virtual IEnumerator OnInitialize()
        {
            // The detail is created before the list, and both exist before either Initialize runs,
            // so each can be handed the other's reference.
            m_ShopDetail = UnityEx.CreateAddChild(gameObject, m_ShopDetailPrefab.gameObject).SafeGetComponent<ShopDetailBase>();

            m_ShopList = UnityEx.CreateAddChild(gameObject, m_ShopListPrefab.gameObject).SafeGetComponent<ShopListBase>();

            // Merge runs both initializations at the same time, and StartAsCoroutine finishes once
            // both have completed, so the wait is the longer of the two rather than their sum.
            yield return Observable.Merge(
                Observable.FromCoroutine(() => m_ShopList.Initialize(m_ShopDetail, m_ShopParam)),
                Observable.FromCoroutine(() => m_ShopDetail.Initialize(m_ShopList, m_ShopParam))
                ).StartAsCoroutine();
        }

        /// <summary>
        /// 画面を開く
        /// </summary>
        public void Open()
        {
            Debug.Log("<color=white>ShopCategoryControllerBase Open : Category " + m_ShopParam.Category + "</color>");
            OnOpen();
        }

        /// <summary>
        /// 継承側画面を開く
        /// </summary>
        protected virtual void OnOpen()
        {
            gameObject.SetActive(true);

            // Only the list is opened here; the detail panel is opened later, from the list's
            // selection.
            if (m_ShopList != null)
                m_ShopList.Open();
        }

        /// <summary>
        /// 画面を閉じる
        /// </summary>
        public void Close()
        {
            Debug.Log("<color=white>ShopCategoryControllerBase Close : Category " + m_ShopParam.Category + "</color>");
            OnClose();
        }

        /// <summary>
        /// 継承側画面を閉じる
        /// </summary>
        protected virtual void OnClose()
        {
            // The controller and both children are hidden together, and each null check skips a
            // child that was not created.
            gameObject.SetActive(false);
            if (m_ShopList != null)
                m_ShopList.Close();
            
            if (m_ShopDetail != null)
              m_ShopDetail.Close();
        }
    }
}
