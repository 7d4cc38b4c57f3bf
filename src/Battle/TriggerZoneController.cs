/*
 * Keeps one player's trigger zone in step with the battle state. ParameterUpdate compares the
 * stored TriggerZoneInfo with the shown cards, removes cards that have no active entry, and
 * updates or adds the rest, taking new cards from the TriggerZoneCardInstantiateController pool.
 * AlignCards puts every active pooled card on the anchor of its slot with the scale of the current
 * view size, then reconciles button animations. The local zone keeps three button sets, one per
 * view size, and animates them together; effects play at the button of a card's slot. Start must
 * run before cards are added, because it resolves PlayerController and the view anchors.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using static UnityEx;
using Alralin.Modules.StaticData.Types;
using General;
using static General.BattleData;
using Battle;
using Battle.Server;

namespace Battle
{
    [RequireComponent(typeof(PlayerController))]
    public class TriggerZoneController : MonoBehaviour
    {
        /// <summary>
        /// Hash of the state that the indicator Animator plays when a card is set.
        /// </summary>
        static readonly int AnimHash_Set = Animator.StringToHash("TriggerHolder_Set");
        
        /// <summary>
        /// The opponent's zone always uses the very small scale; the local zone's scale follows the
        /// view size.
        /// </summary>
        static readonly float kTriggerZoneCardScaleVerySmall = 0.34f;
        static readonly float kTriggerZoneCardScaleSmall = 0.46f;//fix
        static readonly float kTriggerZoneCardScaleNormal = 0.46f;//fix
        static readonly float kTriggerZoneCardScaleLarge = 0.74f;//fix
      
      /// <summary>
      /// Set in the Inspector; it decides whether button sets are collected, which scale applies
      /// and which effects play.
      /// </summary>
      [SerializeField,Tooltip("ローカルの、自分自身の、手前に表示されるオブジェクトかどうか")]
      private bool m_IsSelf;
    
      private PlayerController playerController;
      
      //インスタンス生成
      [SerializeField]
      TriggerZoneCardInstantiateController triggerZoneCardInstantiator;
    
      //カード配置場所
      [SerializeField]
      UnityEngine.Transform triggerPositionsSmall;
      [SerializeField]
      UnityEngine.Transform triggerPositionsNormal;
      [SerializeField]
      UnityEngine.Transform triggerPositionsLarge;
    
      //ボタン表示場所
      [SerializeField]
      UnityEngine.Transform triggerButtonsSmall;
      [SerializeField]
      UnityEngine.Transform triggerButtonsNormal;
      [SerializeField]
      UnityEngine.Transform triggerButtonsLarge;
    
      //カード配置場所の親
      UnityEngine.Transform triggerZoneCardPositions;
      float triggerCardScale = kTriggerZoneCardScaleNormal;
    
      List<TriggerZoneCardController> m_Cards = new List<TriggerZoneCardController>();
      /// <summary>
      /// A read-only view over the live list, not a snapshot.
      /// </summary>
      public System.Collections.ObjectModel.ReadOnlyCollection<TriggerZoneCardController> Cards { get { return m_Cards.AsReadOnly(); } }
      /// <summary>
      /// Counts the zone's cards; FirstEmptyButton uses this count as the next free slot.
      /// </summary>
      public int TriggerCardCount { get { return m_Cards.Count;  } }
      public IEnumerable<TriggerZoneCardController> TriggerZoneCards
      {
          get
          {
              // GetComponentsInChildren without includeInactive skips hidden pooled cards, so this
              // lists the active cards in sibling order, which is the order AlignCards uses for
              // slots.
              return triggerZoneCardInstantiator.Parent.GetComponentsInChildren<TriggerZoneCardController>();
          }
      }
      
      
      //  ビューの表示サイズ
      TriggerZoneViewType m_ViewType;
      public TriggerZoneViewType ViewType { get { return m_ViewType; } }
      UnityEngine.Transform triggerButtonRoot; // ビューサイズによってboxのルートを切り替える
    
    
      //  表示状態用
      List<UnityEngine.Transform> m_ButtonParents = new List<UnityEngine.Transform>();
      
      public bool IsSelf { get { return m_IsSelf; } }
      /// <summary>
      /// Last known zone state; ParameterUpdate overwrites it in place.
      /// </summary>
      TriggerZoneInfo m_Info;
      public TriggerZoneInfo Info { get { return m_Info; } }
    
      void Awake()
      {
        // Only the local zone collects its button sets, so the button animation loops do nothing
        // for the opponent.
        if (m_IsSelf)
        {
            m_ButtonParents.Add(triggerButtonsSmall.transform);
            m_ButtonParents.Add(triggerButtonsNormal.transform);
            m_ButtonParents.Add(triggerButtonsLarge.transform);
        }

        m_Info = new TriggerZoneInfo();
      }
    
      void Start()
      {
        playerController =  GetComponent<PlayerController>();
        // Choosing Medium here sets the anchors, scale and button root that AddTriggerCard and the
        // effects read.
        SetViewType(TriggerZoneViewType.Medium);
          
        //ボタン表示を初期化する
        bool isFirst = BattleContext.Instance.UserDataSelf.Param.turn == Turn.First;
        // isFirst comes from the local user's turn, for both zones.
        TriggerButtonInit(isFirst);
      }
    
      //  ビューのサイズをリストの中から指定して変更する
      public void SetViewType(TriggerZoneViewType viewType)
      {
        m_ViewType = viewType;
    
        switch (viewType)
        {
            case TriggerZoneViewType.Small:
                triggerCardScale = kTriggerZoneCardScaleSmall;
                triggerZoneCardPositions = triggerPositionsSmall;
                triggerButtonRoot = triggerButtonsSmall;
                break;
            case TriggerZoneViewType.Medium:
                triggerCardScale = kTriggerZoneCardScaleNormal;
                triggerZoneCardPositions = triggerPositionsNormal;
                triggerButtonRoot = triggerButtonsNormal;
                break;
            case TriggerZoneViewType.Large:
                triggerCardScale = kTriggerZoneCardScaleLarge;
                triggerZoneCardPositions = triggerPositionsLarge;
                triggerButtonRoot = triggerButtonsLarge;
                break;
        }
    
        // Applied after the switch so it overrides the size's scale for the opponent; the anchors
        // and button root still follow the size.
        if (m_IsSelf == false)
        {
            triggerCardScale = kTriggerZoneCardScaleVerySmall;
        }
    
        // Existing cards switch to the new panel size, and AlignCards moves them to the new
        // anchors with the new scale.
        foreach (var card in m_Cards)
        {
            card.SetViewType(viewType);
        }
    
        AlignCards();
      }
    
      //==========================================
    
      //数値を更新する
      public void ParameterUpdate(ServerTriggerZoneInfo info)
      {
          // Server data is converted into the stored info, then synced like any other update.
          m_Info.Convert(info);

          ParameterUpdate();
      }

      public void ParameterUpdate(TriggerZoneInfo info = null)
      {
        // Entries are compared with this value, so only active entries keep or add a card.
        bool isView = true;
    
        if (info != null)
        {
          m_Info.Copy(info);
        }
    
        // A shown card is kept only when a listed entry has its Index and that entry is active.
        // With an empty list every card is removed.
        List<TriggerZoneCardController> removes = new List<TriggerZoneCardController>();
        //渡されたトリガーカードの中身のうちゾーンに配置されていないものを削除する
        //ループの最適化のため明文化しない
        int cnt = m_Info.CardList.Count;
        // Removals are collected first because RemoveFromCardIndex changes m_Cards, which cannot
        // change while it is being enumerated. Example: shown cards 5 and 7 with entries 7 active,
        // 9 active and 5 inactive give 5 removed, 7 updated and 9 added.
        foreach (var card in m_Cards)
        {
          bool rem = false;
          for (int i = 0; i < cnt; i++)
          {
              rem = (m_Info.CardList[i].Index == card.CardInfo.Index && m_Info.CardList[i].IsActivate == isView);
              if (rem) break;//Indexが見つかっていたら次
          }
          if (!rem) removes.Add(card);//該当Indexが無かったら削除
        }
        foreach(var card in removes)
        {
          // Removed silently: no use effect plays for cards dropped by a sync.
          RemoveFromCardIndex(card.CardInfo.Index,false);
        }
        // Realigned before adding, so the remaining cards close the gaps left by removals.
        AlignCards();
    
        //一旦情報はアクティブ化しておく
        foreach (var cardinfo in m_Info.CardList)
        {
          if (cardinfo.IsActivate == false) continue;
    
          bool add = false;
          for (int i = 0; i < m_Cards.Count; i++)
          {
            if (m_Cards[i].CardInfo.Index == cardinfo.Index)
            {
              //フィールドに存在するのであればそいつをカード情報で上書き
              m_Cards[i].ParameterUpdate(cardinfo);
              add = true;
              break;
            }
          }
    
          if (!add) AddTriggerCard(cardinfo);//フィールドに存在しない場合はフィールドに追加する
        }
      }
    
      //==========================================
    
      /// <summary>
      ///トリガーゾーンにカードを追加する
      /// </summary>
      /// <param name="cardInfo"></param>
      public bool AddTriggerCard(CardInfo cardInfo)
      {
        // The face is shown for the player's own cards, or when the battle allows the opponent's
        // zone or hand to be seen.
        bool flg = (playerController.IsSelf || BattleContext.Instance.VisibleOpponentTriggerZoneCard || OperationControllerBase.Instance.IsOppnentHandOpen);
        var trigger = triggerZoneCardInstantiator.InstantiateTriggerCard(cardInfo, flg);
        trigger.TriggerZone = this;
        // Called after InstantiateTriggerCard, which has already stored the category and
        // visibility that this call reads.
        trigger.SetViewType(m_ViewType);
    
        m_Cards.Add(trigger);
        AlignCards();//追加とレイアウト最新化
        
        // Read only after AlignCards, because a pooled card's TriggerIndex is -1 or its old slot
        // until SetObjectInfo runs.
        int idx = trigger.TriggerIndex;
        // エフェクト、インジケートは相手も見えるのでローカルで判定しない
        Vector3 btnPosGlobal = triggerButtonRoot.transform.GetChild(idx).transform.position;
        // In the local zone, trigger and intercept cards get the trigger effect and other cards
        // the cost-down effect; the opponent's zone always gets the opponent effect.
        if(IsSelf)
        {
            //ローカルで運用するとき
            if (cardInfo.BaseCardInfo.Category == CardCategory.Trigger || cardInfo.BaseCardInfo.Category == CardCategory.Intercept)
            {
                //トリガーエフェクト
                UIEffectManager.Instance.SetTriggerEffect(triggerButtonRoot.gameObject, btnPosGlobal);
            }
            else
            {
                //コストダウンエフェクト
                UIEffectManager.Instance.SetCostDownEffect(triggerButtonRoot.gameObject, btnPosGlobal);
            }
        }
        else
        {
            //エフェクト追加： 相手がトリガーを配置した
            UIEffectManager.Instance.SetTriggerOpponentEffect(triggerButtonRoot.gameObject, btnPosGlobal);
        }

        // セットアニメーション
        Animator triggerAnim = trigger.Indicator.GetComponent<Animator>();
        // The anchor's Animator is optional.
        if (triggerAnim != null)
        {
            triggerAnim.Play(AnimHash_Set);
        }

        // Plays the button Set animation for the slot; on the opponent's zone this does nothing.
        TriggerButtonAnimPlay(idx, true); 
        
        return true;
      }
    
      /// <summary>
      /// ブレークエフェクトを再生する
      /// </summary>
      /// <param name="cardIndex"></param>
      /// <param name="end"></param>
      public void BreakEffect(int cardIndex,UnityAction end)
      {
        // The card must be in the zone; its slot picks the button where the effect plays.
        int triggerZoneIndex = GetFromCardIndex(cardIndex).TriggerIndex;

          // At Large the effect is scaled by 0.74 / 0.46, about 1.61; the other sizes use 1.
          float tmpScale = m_ViewType == TriggerZoneViewType.Large ? kTriggerZoneCardScaleLarge / kTriggerZoneCardScaleNormal : 1.0f;
        // エフェクト、インジケートは相手も見えるのでローカルで判定しない
        Vector3 btnPosGlobal = triggerButtonRoot.transform.GetChild(triggerZoneIndex).transform.position;
        if(IsSelf)
        {
          // end is passed on to the effect call unchanged.
          UIEffectManager.Instance.BreakTriggerSelfEffect(triggerButtonRoot.gameObject, btnPosGlobal, tmpScale, end);
        }
        else
        {
          UIEffectManager.Instance.BreakTriggerOpponentEffect(triggerButtonRoot.gameObject, btnPosGlobal, tmpScale,end);
        }
      }

      /// <summary>
      /// トリガーカードエリアにあるカードを削除する
      /// </summary>
      /// <param name="cardIndex">　カードインデックス</param>
      public CardInfo RemoveFromCardIndex(int cardIndex,bool isEffect = true)
      {
            // Returns the removed card's info, or null when no zone card has that index.
            TriggerZoneCardController trigger = GetFromCardIndex(cardIndex);
            if (trigger != null)
            {
                CardInfo cardInfo = trigger.CardInfo;
                int idx = trigger.TriggerIndex;
                
                // isEffect false, as in sync removals, skips the use effect but still plays the
                // button animation.
                if (isEffect)
                {
                    // エフェクト、インジケートは相手も見えるのでローカルで判定しない
                    Vector3 btnPosGlobal = triggerButtonRoot.transform.GetChild(idx).transform.position;
                    if (cardInfo.BaseCardInfo.Category == CardCategory.Trigger || cardInfo.BaseCardInfo.Category == CardCategory.Intercept)
                    {
                        //トリガーエフェクト
                        UIEffectManager.Instance.UseTriggerEffect(triggerButtonRoot.gameObject, btnPosGlobal);
                    }
                    else
                    {
                        //コストダウンエフェクト
                        UIEffectManager.Instance.UseCostDownEffect(triggerButtonRoot.gameObject, btnPosGlobal);
                    }
                }
                
                //ボタンのアニメーションを切る
                TriggerButtonAnimPlay(idx, false);

                //カードを除外する
                m_Cards.Remove(trigger);
                // Hiding the card sets IsActiveObject to false and returns it to the pool; the
                // other cards keep their slots until the next AlignCards.
                trigger.ObjectActivateChange(false);

                return cardInfo;
            }

        return null;
      }

      //指定したユーザのトリガーカードエリアからカード情報を持つカードインスタンスを取得する
      public TriggerZoneCardController GetFromCardIndex(int cardIndex)
      {
        // Linear search; the first card with a matching index wins.
        foreach (var card in m_Cards)
        {
            if (card.CardInfo.Index == cardIndex)
            {
                return card;
            }
        }

        return null;
      }
      

    
      //トリガーゾーンのポジションを設定する
      private void SetTriggerZoneCardPos(TriggerZoneCardController trigger, int index)
      {
        // Anchor child at the slot index; the current anchor set needs a child for every slot in
        // use.
        var pos = triggerZoneCardPositions.GetChild(index);

        trigger.SetObjectInfo(index, pos, triggerCardScale);
      }
    
      /// <summary>
      /// カードと表示状態　：　配置最新化
      /// </summary>
      public void AlignCards()
      {
        System.Action<int, TriggerZoneCardController> layoutcards = (idx, trigger) =>
        {
            SetTriggerZoneCardPos(trigger, idx);
        };
        
        // The int passed with each card is used as its slot, so slots follow the order of
        // TriggerZoneCards.
        TriggerZoneCards.ForEach(layoutcards);
    
        // Button states are reconciled after every layout.
        TriggerButtonStateUpdate();
      }
    
      //条件に合うトリガーゾーンカードがあるか調べる
      private TriggerZoneCardController FirstCostDownCard(CardColor elem)
      {
        // Returns the first active card, in sibling order, that is a Monster or EvoMonster of the
        // given color.
        return TriggerZoneCards.FirstOrDefault(card => card.ValidCostDownCard(elem));
      }
    
      /////////////////////////////////
      #region トリガーボタン操作
      
      //空いている左から始めのトリガーオブジェクト
      public GameObject FirstEmptyButton()
      {
        // There are four slots: with 2 cards this returns button child 2, the third; with 4 or
        // more it returns null.
        if (TriggerCardCount >= 4) return null;
        return triggerButtonRoot.GetChild(TriggerCardCount).gameObject;
      }
    
      //ボタンを初期化する
      private void TriggerButtonInit(bool isFirst)
      {
        bool activeSmall = false;
        bool activeMedium = false;
        bool activeLarge = false;
        // エフェクトは全てのトリガーゾーンに配置するが、スクリプト起動中自体、無効になっているトリガーゾーンがあるとエフェクトは出ない
        if (IsSelf)
        {
            //スクリプト取得するために必要
            GameObject small = transform.FindChild("TriggerZones/TriggerZoneNormal").gameObject;
            GameObject middle = transform.FindChild("TriggerZones/TriggerZoneLarge").gameObject;
            GameObject big = transform.FindChild("TriggerZones/TriggerZone").gameObject;
            // The current active states are saved so they can be restored once the buttons are
            // initialized with their objects active.
            activeSmall = small.activeSelf;
            activeMedium = middle.activeSelf;
            activeLarge = big.activeSelf;
            small.SetActive(true);
            middle.SetActive(true);
            big.SetActive(true);
        }

        // Buttons are numbered from 0 in child order within each set, so slot numbers match across
        // sizes.
        for (int i = 0; i < m_ButtonParents.Count; i++)
        {
            var buttons = m_ButtonParents[i];
            int idx = 0;
            foreach (UnityEngine.Transform child in buttons)
            {
                var btn = child.GetComponent<TriggerZoneButtonController>();
                btn.Init(idx++,isFirst);
            }
        }

        if (IsSelf)
        {
            // エフェクトは全てのトリガーゾーンに配置するが、スクリプト起動中自体、無効になっているトリガーゾーンがあるとエフェクトは出ない
            transform.FindChild("TriggerZones/TriggerZoneNormal").gameObject.SetActive(activeSmall);
            transform.FindChild("TriggerZones/TriggerZoneLarge").gameObject.SetActive(activeMedium);
            transform.FindChild("TriggerZones/TriggerZone").gameObject.SetActive(activeLarge);
        }
      }

      //ボタンアニメーションを再生する
      private void TriggerButtonAnimPlay(int zoneIndex,bool isSet)
      {
        // Plays on the same slot in every button set so all sizes stay in step.
        for (int i = 0; i < m_ButtonParents.Count; i++)
        {
          var btn = m_ButtonParents[i].GetChild(zoneIndex).GetComponent<TriggerZoneButtonController>();
          btn.PlayAnim(isSet ? TriggerZoneButtonController.EAnimState.Set : TriggerZoneButtonController.EAnimState.Use);
        }
      }
      //ボタンアイドルアニメーションを再生する
      private void TriggerButtonAnimPlayIdle(int zoneIndex, bool isSet)
      {
          // Plays SetIdle when isSet is true, otherwise Idle, on the slot in every button set.
          for (int i = 0; i < m_ButtonParents.Count; i++)
          {
              var btn = m_ButtonParents[i].GetChild(zoneIndex).GetComponent<TriggerZoneButtonController>();
              btn.PlayAnim(isSet ? TriggerZoneButtonController.EAnimState.SetIdle : TriggerZoneButtonController.EAnimState.Idle);
          }
      }

      //ボタンアニメーションを更新する
      private void TriggerButtonStateUpdate()
      {
        // The opponent's zone has no button sets.
        if (!m_IsSelf) return;
    
        int lp = 4;
        // Only the first button set is read. For each Idle slot the scan looks right for a Set
        // slot; if it finds one, the Idle slot plays SetIdle, that slot plays Idle, and the outer
        // loop goes on. Example: states Idle, Set, Idle, Idle give SetIdle on 0 and Idle on 1.
        for (int i = 0; i <= lp-1; i++)
        {
            //空の場合
            var btn = m_ButtonParents[0].GetChild(i).GetComponent<TriggerZoneButtonController>();
            if (btn.State == TriggerZoneButtonController.EState.Idle)
            {
                for (int j = i+1; j < lp; j++)
                {
                    var checkBtn = m_ButtonParents[0].GetChild(j).GetComponent<TriggerZoneButtonController>();
                    //右でセットされていたら変更する
                    if (checkBtn.State == TriggerZoneButtonController.EState.Set)
                    {
                        TriggerButtonAnimPlayIdle(i, true);
                        TriggerButtonAnimPlayIdle(j, false);
                        break;
                    }
                    //右にいないなら仕事はない 処理を抜ける
                    if (j == lp-1)
                    {
                        // A Set on the last slot is handled above before this check, so returning
                        // here means no Set lies to the right.
                        return;
                    }
                }

            }
        }
    
        return;
      }
    #endregion
  }
}
