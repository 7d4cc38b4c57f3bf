/*
 * Drives one card shown in a trigger zone: it holds the card's data and slot, passes category,
 * color, cost and cover state to TriggerZoneCardView, and opens the card detail on tap. The pool
 * in TriggerZoneCardInstantiateController reuses it through IsActiveObject and calls SetCardInfo,
 * after which TriggerZoneController gives it a slot with SetObjectInfo. Taps are accepted only for
 * cards whose turn matches the local user's turn.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using static UnityEx;
using General;
using static General.BattleData;
using Alralin.Modules.StaticData.Types;
using Battle;

namespace Battle
{
    public class TriggerZoneCardController : MonoBehaviour
    {
        /// <summary>
        /// Mirrors the GameObject's active state; the pool treats false as a free instance it may
        /// reuse.
        /// </summary>
        public bool IsActiveObject { get; private set; } = false;
        /// <summary>
        /// Slot in the zone, -1 until SetObjectInfo runs; the zone uses it to pick the matching
        /// button child for effects and animations.
        /// </summary>
        public int TriggerIndex { get; private set; } = -1;
        public CardInfo CardInfo { get; private set; } = null;
        public TriggerZoneController TriggerZone { get; set; } = null;
        /// <summary>
        /// Position anchor the card was placed on; the zone plays this anchor's Animator when a
        /// card is set.
        /// </summary>
        public UnityEngine.Transform Indicator { get; private set; }
    
        private TriggerZoneCardView m_View =  null;
        private TapDetectorRaycast m_TapDetector = null;
        private bool m_IsSelf = false;
    
        void Awake()
        {
            m_View = transform.SafeGetComponent<TriggerZoneCardView>();
    
            //トリガーカード
            m_IsSelf = false;
    
            m_TapDetector = transform.SafeGetComponent<TapDetectorRaycast>();
            m_TapDetector.onTaped.AddListener(OnTap);
        }
    
        //ポインターダウンのときカードを表示する
        public void OnTap()
        {
            // Only Intercept and Trigger cards open the detail, so a tap on a cost-down monster
            // card does nothing.
            if (this.CardInfo.BaseCardInfo.Category == CardCategory.Intercept ||
                this.CardInfo.BaseCardInfo.Category == CardCategory.Trigger)
            {
                BattleObjects.Get<CardDetailController>(EObject.CardDetail).Open(this.CardInfo, -1);
            }
        }

        // カード情報をセットする
        public void SetCardInfo(CardInfo cardInfo)
        {
            // Computed before ParameterUpdate because SetCover reads m_IsSelf; a card from the
            // other player's turn counts as not own.
            m_IsSelf = cardInfo.Turn == BattleContext.Instance.UserDataSelf.Param.turn;

            ParameterUpdate(cardInfo);

            // Both the detector and the Image raycast target are switched, so an opponent's card
            // neither receives taps nor catches raycasts.
            m_TapDetector.enabled = m_IsSelf;
            m_TapDetector.GetComponent<Image>().raycastTarget = m_IsSelf;

            // In replay mode, own trigger and intercept cards are also registered with the replay
            // touch area; the cast requires the active operation controller to be the replay one
            // in this mode.
            if (GameDataManager.Instance.BattleData.BattlePlayerMode == BattleData.eBattlePlayerMode.REPLAY)
            {
                if (m_IsSelf)
                {
                    if (this.CardInfo.BaseCardInfo.Category == CardCategory.Intercept ||
                        this.CardInfo.BaseCardInfo.Category == CardCategory.Trigger)
                    {
                        OperationControllerReplay operationCtrl =  (OperationControllerReplay)OperationControllerBase.Instance;
                        operationCtrl.BaseTouchArea.AddTriggerCard(this);
                    }
                }
            }
        }

        //オブジェクト情報をセットする
        public void SetObjectInfo(int index, UnityEngine.Transform target,float scale)
        {
            this.Indicator = target;
            this.GetComponent<RectTransform>().position = target.position;
            this.GetComponent<RectTransform>().localScale = new Vector3(scale, scale);
            this.TriggerIndex = index;
            // Hands the anchor's RectTransform to SyncRectTransform after the one-time position
            // and scale copy above.
            this.GetComponent<SyncRectTransform>().SetTarget(target.GetComponent<RectTransform>());
        }

        //パラメーターを更新する
        public void ParameterUpdate(CardInfo info)
        {
            CardInfo = info;

            SetCategory();
            SetElement();
            SetCost();
            SetCover();
        }

        //コスト低下するカードかどうか
        public bool ValidCostDownCard(CardColor elem)
        {
            // True only for a Monster or EvoMonster of the given color; for example, a Trigger
            // card of that same color gives false.
            return (this.CardInfo.BaseCardInfo.Color == elem && (this.CardInfo.BaseCardInfo.Category == CardCategory.Monster ||
                                                                this.CardInfo.BaseCardInfo.Category == CardCategory.EvoMonster));
        }

        public void SetVisible(bool isView)
        {
            m_View.SetParameterView(isView);
        }
        public void SetViewType(TriggerZoneViewType viewType)
        {
            m_View.SetViewType(viewType);
        }
        public void SetCategory()
        {
            m_View.SetCategory(CardInfo.BaseCardInfo.Category);
        }

        public void SetElement()
        {
            m_View.SetElement(CardInfo.BaseCardInfo.Color);
        }

        public void SetCost()
        {
            m_View.SetCost(CardInfo.BaseCardInfo.Cost);
        }

        public void SetCover()
        {
            // The cover shows on an own card that is not yet used, or on any sealed card; an
            // opponent's unsealed card stays uncovered.
            m_View.SetCardCover((m_IsSelf && !CardInfo.IsUse) || CardInfo.IsSeal);
        }

        public void ObjectActivateChange(bool value)
        {
            IsActiveObject = value;
            gameObject.SetActive(value);
        }
    }
}
