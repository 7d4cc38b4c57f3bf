/*
 * Drives one card object in a hand: it keeps the card's CardInfo, forwards display values to
 * HandCardView and movement to HandCardMoveController, and opens the card detail window on tap.
 * Initialize must run before the other members, because its first call caches the sibling
 * components they use; later calls on a reused object only swap the data. Cards under an opponent
 * PlayerController are marked not self, which turns off their tap raycast and their usability
 * cover. Pooling goes through ObjectActivateChange, whose IsActiveObject flag is what
 * HandCardInstantiatorController checks.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using General;
using Alralin.Modules.StaticData.Types;

namespace Battle
{
    /// <summary>
    /// 手札の個別ビュー
    /// </summary>
    [RequireComponent(typeof(HandCardView))]
    public class HandCardController : MonoBehaviour
    {

        /// <summary>
        /// Read by the pool to find free objects; only ObjectActivateChange sets it.
        /// </summary>
        public bool IsActiveObject { get; private set; }

        public Action<GameObject> OnPointerDownEventListener { get; set; }

        private CardInfo m_CardInfo;
        private HandCardView handCardView;
        private HandCardMoveController handCardMove;
        private SyncRectTransform m_Sync;
        /// <summary>
        /// Starts as true and is set on the first Initialize from the nearest parent
        /// PlayerController.
        /// </summary>
        private bool m_IsSelf = true;
        private bool m_IsUse;

        private HandsController m_HandController;
        private TapDetectorRaycast m_TapDetector;
        private BattleCardImageReversible m_Image;

        /// <summary>
        /// Guards the one-time component lookup and tap listener setup in Initialize.
        /// </summary>
        private bool m_IsInit = false;

        #region プロパティ・アクセサ
        public bool IsSelf //カードの持ち主
        {
            get { return m_IsSelf; }
        }

        public CardInfo CardInfo // カード情報を返す
        {
            get { return m_CardInfo; }
        }

        public bool IsMove // 現在移動可能か
        {
            get
            {
                return handCardMove.IsMove;
            }
        }

        // 現在の使用状態を返す
        public void SetIsUse(bool value)
        {
            m_IsUse = value;
        }
        public bool IsUse
        {
            get { return m_IsUse; }
        }
        #endregion

        public void SetHandController(HandsController value)
        {
            m_HandController = value;
        }

        public bool IsDragObject // デバッグ用 他から使用しています
        {
            get { return IsSelf && IsMove && handCardMove.IsDrag; }
        }

        /// <summary>
        /// 生成時の初期化
        /// </summary>
        public void Initialize(CardInfo info)
        {
            if (!m_IsInit)
            {
                m_IsInit = true;
                m_CardInfo = info;

                handCardView = GetComponent<HandCardView>();
                handCardMove = GetComponent<HandCardMoveController>();
                m_Sync = GetComponent<SyncRectTransform>();
                m_Image = GetComponent<BattleCardImageReversible>();

                m_TapDetector = GetComponent<TapDetectorRaycast>();
                // Clearing first leaves OnTap as the tap detector's only listener.
                m_TapDetector.onTaped.RemoveAllListeners();
                m_TapDetector.onTaped.AddListener(OnTap);

                // With no PlayerController above it, the card counts as the local player's.
                if (GetComponentInParent<PlayerController>())
                {
                    m_IsSelf = GetComponentInParent<PlayerController>().IsSelf;
                }
                else
                {
                    m_IsSelf = true;
                }

                // Only own cards catch raycasts, so opponent cards cannot be tapped for details.
                m_TapDetector.GetComponent<UnityEngine.UI.Image>().raycastTarget = m_IsSelf;
            }
            else
            {
                m_CardInfo = info;
            }
            // Every Initialize, first or not, clears the used flag and refreshes the image, type,
            // colour and numbers.
            m_IsUse = false;
            
            // カード本体のデータを更新
            m_Image.Initialize(info);

            // ビューに表示するデータを更新
            // カードインデックスを関連付ける
            handCardView.SetCardType(m_CardInfo.BaseCardInfo.Category);
            // 属性
            handCardView.SetElement(m_CardInfo.BaseCardInfo.Color);

            OnViewUpdate();

            // In replay mode own cards are added to the replay controller's touch area on every
            // Initialize, not only the first.
            if (SingletonMonoBehaviour<GameDataManager>.Instance.BattleData.BattlePlayerMode == BattleData.eBattlePlayerMode.REPLAY)
            {
                if (m_IsSelf)
                {
                    OperationControllerReplay controller = (OperationControllerReplay)SingletonMonoBehaviour<OperationControllerBase>.Instance;
                    controller.BaseTouchArea.AddHand(this);
     
                }
            }
        }

        /// <summary>
        /// パラメータの更新
        /// </summary>
        public void ParameterUpdate(CardInfo info)
        {
            m_CardInfo = info;
            OnViewUpdate();
        }

        /// <summary>
        /// カードの座標を取得・更新
        /// </summary>
        Vector3 Position
        {
            get
            {
                return GetComponent<RectTransform>().position;
            }
            set
            {
                GetComponent<RectTransform>().position = value;
            }
        }
        public void SetPos(Vector3 pos)
        {
            Position = pos;
        }

        /// <summary>
        /// カードのサイズを変更・更新
        /// </summary>
        public Vector3 Scale
        {
            get
            {
                return GetComponent<RectTransform>().localScale;
            }
            private set
            {
                GetComponent<RectTransform>().localScale = value;
            }
        }
        public void SetScale(float scale)
        {
            // new Vector3(scale, scale) leaves the z scale at 0.
            Scale = new Vector3(scale, scale);
        }

        /// <summary>
        /// ポインタ(タッチ)が合わさった時の処理
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            if (OnPointerDownEventListener != null)
            {
                OnPointerDownEventListener(gameObject);
            }
        }

        private void OnTap()
        {
            // Outside the tutorial every tap opens the detail; in the tutorial the card needs a
            // hand controller, and its hand position must pass
            // FunctionLockController.IsHandCardDetail.
            if (SingletonMonoBehaviour<GameDataManager>.Instance.BattleMode == GameDataManager.eBattleMode.TUTORIAL)
            {
                if (m_HandController == null)
                {
                    return;
                }

                if (!SingletonMonoBehaviour<FunctionLockController>.Instance.IsHandCardDetail(
                    m_HandController.GetHandIndexFromCardIndex(m_CardInfo.Index)))
                {
                    return;
                }
            }

            BattleObjects.Get<CardDetailController>(EObject.CardDetail).Open(m_CardInfo, m_CardInfo.Lv);
        }

        #region Viewに渡す値

        /// <summary>
        /// サーバーからの情報を画面に反映する
        /// </summary>
        private void OnViewUpdate()
        {
            // 手札の数字を更新
            handCardView.SetCost(m_CardInfo.Cost);
            handCardView.SetLv(m_CardInfo.Lv);
            handCardView.SetBp(m_CardInfo.Bp);
        }

        public void OnCoverUpdate()
        {
            // ジョーカーだけは使用条件を満たしてなければ、使われている扱いにして表示
            if (m_CardInfo.BaseCardInfo.Category != CardCategory.Joker) {
                // Opponent cards are never covered here; own cards are covered when not usable,
                // and a Joker is also covered once IsConditionOver is set.
                handCardView.SetCardCover (m_IsSelf && !m_CardInfo.IsUse);
            } else {
                handCardView.SetCardCover (m_IsSelf && (!m_CardInfo.IsUse || m_CardInfo.IsConditionOver));
            }
        }
        public void OnCoverVisibleChange(bool value)
        {
            handCardView.SetCardCover(value);
        }

        public void SetNumberVisible(bool visible)
        {
            handCardView.SetNumberVisible(visible);
        }

        #endregion

        /// <summary>
        /// カードの移動可能状態を更新
        /// </summary>
        public void SetIsMove(bool isMove)
        {
            handCardMove.SetIsMove(isMove);
        }

        public void SetSyncTarget(RectTransform rect, bool enable)
        {
            m_Sync.SetTarget(rect);
            m_Sync.SetSize(enable);
        }

        public void SetTapObjectEnabled(bool enable)
        {
            m_TapDetector.enabled = enable;
        }

        // activeフォルダ管理下に変更
        public void SetActive(bool isActive)
        {
            // SetActive does not touch IsActiveObject, so a card hidden by HandlerUse stays taken
            // in the pool until ObjectActivateChange(false) is called.
            gameObject.SetActive(isActive);
        }

        // 使用済みにする
        public void HandlerUse()
        {
            // 非表示化→使用状態をセット
            SetActive(false);
            SetIsUse(true);
        }

        //　移動を始める
        public void DrawMove()
        {
            // The coroutine runs on this object, so the card must be active when DrawMove is
            // called.
            StartCoroutine(handCardMove.DrawMove());
        }

        #region ObjectPool対応
        public void ObjectActivateChange(bool value)
        {
            IsActiveObject = value;
            gameObject.SetActive(value);
        }
        #endregion
    }
}
