/*
 * Keeps the on-screen hand in step with a HandInfo. ParameterUpdate removes card objects whose
 * index is gone, updates the ones still present, adds new ones, and then AlignCards places them in
 * index order. Slots and scale depend on the view type: Medium and Trigger use the normal anchors
 * at 0.4, and Large uses the large anchors at 1. Each added card's drag events are routed through
 * this controller, which moves the card under m_DragCardRoot at 1.3 scale while dragged. Moving is
 * allowed only in Large view, on the player's own turn, while the hand is not locked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alralin;
using System;
using System.Linq;
using General;
using UnityEngine.EventSystems;
using UnityEngine.Events.Custom;
using Alralin.Modules.StaticData.Types;
using System.Collections.ObjectModel;
using Battle.Server;

namespace Battle
{
    public sealed class HandsController : MonoBehaviour
    {
        static readonly string ObjPath_HandCoverNormal = "HandCoverNormal";
        static readonly string ObjPath_HandCoverLarge = "HandCoverLarge";

        #region static method
        /// <summary>
        /// Card scale for the Medium and Trigger views.
        /// </summary>
        static readonly float kCardScaleNormal = 0.4f;
        static readonly float kCardScaleLarge = 1f;
        /// <summary>
        /// Applied by OnHandBeginDrag while a card is dragged. OnHandEndDrag restores m_cardScale.
        /// </summary>
        static readonly float kCardScaleDrag = 1.3f;
        #endregion

        #region field
        [SerializeField]
        HandCardInstantiatorController m_handCardInstantiator;

        [SerializeField]
        Transform m_normalHandPositions;
        [SerializeField]
        Transform m_largeHandPositions;
        /// <summary>
        /// Anchor set of the current view, chosen in SetViewType. Its child count is the most cards
        /// AddCard will place. SetViewType, which Start calls, must run before cards are added,
        /// aligned or positioned.
        /// </summary>
        Transform m_handPositions;
        #endregion

        HandWindowViewType m_WindowViewType;

        /// <summary>
        /// Result of the last SetIsMove, already combined with the turn and view checks.
        /// </summary>
        bool m_IsHandMove;
        /// <summary>
        /// Set by SetIsLock. It blocks moving independently of m_IsHandMove.
        /// </summary>
        bool m_IsHandLock;

        [SerializeField]
        Transform m_DragCardRoot;

        /// <summary>
        /// Parent a card had before dragging. One slot only, so OnHandEndDrag restores the most
        /// recent drag.
        /// </summary>
        Transform m_PrevRoot;

        GameObject m_HandCoverNormal;
        GameObject m_HandCoverLarge;
        /// <summary>
        /// Requested visibility of the hand cover. HandMaskViewUpdate combines it with the view
        /// type.
        /// </summary>
        bool m_IsHandCover;

        HandInfo m_Info; //手札

        /// <summary>
        /// Scale for resting cards. SetViewType changes it and OnHandEndDrag reapplies it.
        /// </summary>
        float m_cardScale = kCardScaleNormal;

        #region INSPECTOR
        public UnityEventGameObject onBeginDragEvent = new UnityEventGameObject();
        public UnityEventGameObject onEndDragEvent = new UnityEventGameObject();
        #endregion

        #region property
        public HandCardInstantiatorController Instantiator
        {
            get { return m_handCardInstantiator; }
        }
        public HandWindowViewType WindowType { get { return m_WindowViewType; } }

        public float CardScale { get { return m_cardScale; } }

        /// <summary>
        /// Slots left before the BattleDefine.NumHandCards limit. For example, with 3 cards held it
        /// is NumHandCards minus 3.
        /// </summary>
        public int DrawableCount { get { return BattleDefine.NumHandCards - HandCount; } }

        /// <summary>
        /// カード情報読み取り用
        /// </summary>
        public ReadOnlyCollection<HandCardController> Hands
        {
            get
            {
                // A read-only view over the live list, so it reflects later additions and
                // removals.
                return m_Hands.AsReadOnly();
            }
        }
        List<HandCardController> m_Hands = new List<HandCardController>();

        Transform HandCardsHolder
        {
            get { return m_handCardInstantiator.Parent.transform; }
        }

        /// <summary>
        /// 手札枚数
        /// </summary>
        public int HandCount
        {
            get { return m_Hands.Count; }
        }

        /// <summary>
        /// 手札情報取得
        /// </summary>
        /// <value>The information.</value>
        public HandInfo Info
        {
            get { return m_Info; }
        }
        #endregion

        #region mono
        private void Awake()
        {
            m_Info = new HandInfo();

            // Both covers are optional. Each found cover starts hidden and is then set from the
            // current state.
            var childObj = this.transform.FindChild( ObjPath_HandCoverLarge );
            if( childObj != null )
            {
                m_HandCoverLarge = childObj.gameObject;
                m_HandCoverLarge.SetActive( false );
                HandMaskViewUpdate();
            }
            childObj = this.transform.FindChild( ObjPath_HandCoverNormal );
            if ( childObj != null )
            {
                m_HandCoverNormal = childObj.gameObject;
                m_HandCoverNormal.SetActive( false );
                HandMaskViewUpdate();
            }
        }

        private void Start()
        {
            // Applies the normal layout and runs the first alignment.
            SetViewType( HandWindowViewType.Medium );
        }
        #endregion

        /// <summary>
        /// UIのタイプを切り替える
        /// </summary>
        /// <param name="viewType">特別な指定が無ければ Normal</param>
        public void SetViewType( HandWindowViewType viewType )
        {
            // Stored before SetIsMove runs, because SetIsMove reads this type to decide whether
            // moving is allowed.
            m_WindowViewType = viewType;
            switch ( viewType ) {
            case HandWindowViewType.Medium:
            case HandWindowViewType.Trigger:
                SetIsMove( false );
                m_cardScale = kCardScaleNormal;
                m_handPositions = m_normalHandPositions;
                break;
            // Large also passes true to SetIsMove. Cards actually move only on the own turn and
            // while not locked.
            case HandWindowViewType.Large:
                SetIsMove( true );
                m_cardScale = kCardScaleLarge;
                m_handPositions = m_largeHandPositions;
                break;
            }
            // Covers and card slots are refreshed for the new type. A type outside these cases
            // keeps the previous scale and anchors.
            HandMaskViewUpdate();
            AlignCards();
        }

        #region operator
        /// <summary>
        /// 手札情報をセットする
        /// </summary>
        public void ParameterUpdate( ServerHandInfo info )
        {
            // Fills m_Info from the server form, then runs the same diff as the HandInfo overload.
            m_Info.Convert( info );
            ParameterUpdate();
        }
        /// <summary>
        /// ハンドUI情報の更新
        /// </summary>
        /// <param name="info">Info.</param>
        public void ParameterUpdate( HandInfo info = null )
        {
            // With null, the current m_Info is re-applied as it stands.
            if( info != null )
            {
                m_Info.Copy( info );
            }

            // 居ない人を消す
            List<HandCardController> deleteCards = new List<HandCardController>();
            int count = m_Info.CardList.Count;
            foreach ( var cardController in m_Hands ) {
                bool isExist = false;
                for(int i = 0; i < count; i++)
                {
                    isExist = m_Info.CardList[i].Index == cardController.CardInfo.Index;
                    if ( isExist ) {
                        break;
                    }
                }
                if( !isExist )
                {
                    deleteCards.Add( cardController );
                }
            }
            foreach( var del in deleteCards )
            {
                RemoveHandCardFromCardIndex( del.CardInfo.Index );
            }

            // 残りの情報から手札を更新し、新しいキャラを追加する
            count = HandCount;
            foreach( var info2 in m_Info.CardList )
            {
                bool add = false;
                for( int i = 0; i < count; i++ )
                {
                    if( m_Hands[i].CardInfo.Index == info2.Index )
                    {
                        m_Hands[i].ParameterUpdate(info2);
                        m_Hands[i].OnCoverUpdate();
                        add = true;
                        break;
                    }
                }
                if( !add )
                {
                    // AddCard returns null when every slot is taken. That info card then has no
                    // object in the hand.
                    AddCard( info2, true );
                }
            }
            AlignCards();
        }

        /// <summary>
        /// カードの追加
        /// </summary>
        public HandCardController AddCard( CardInfo cardInfo, bool isCover )
        {
            // 上限枚数かチェック
            if ( HandCount >= m_handPositions.childCount ) 
            {
                // The hand is full when every anchor of the current view already holds a card.
                return null;
            }

			// 表示箇所設定
            int num = HandCount;

            // Cards are appended, so the next free slot is the current count.
            HandCardController handCard = m_handCardInstantiator.Instantiate(false);

            // なぜカード情報がここにつくのだろう？
            handCard.Initialize(cardInfo);

            handCard.SetHandController(this);

            if (isCover)
            {
                handCard.OnCoverUpdate();
            }

            handCard.SetIsMove(m_IsHandMove && !m_IsHandLock);
            SetHandCardPos(handCard.gameObject, num);

            // Hooked on the card so that a press raises it above the other cards.
            handCard.OnPointerDownEventListener = RefreshPriority;

            // ドラッグ
            var moveCon = handCard.GetComponent<HandCardMoveController>();
            // Existing listeners are cleared first, so each card object carries exactly one of
            // each handler.
            moveCon.onBeginDragEvent.RemoveAllListeners();
            moveCon.onBeginDragEvent.AddListener( OnHandBeginDrag );
            moveCon.onEndDragEvent.RemoveAllListeners();
            moveCon.onEndDragEvent.AddListener( OnHandEndDrag );

            moveCon.SetHandController(this);

            // Added last, so m_Hands order is insertion order, not display order.
            m_Hands.Add( handCard );

            return handCard;
        }

        /// <summary>
        /// ヒエラルキーの順番を並び替える 
        /// 一番上にしたい場合は引数にゲームオブジェクトを渡す
        /// </summary>
        /// <param name="topGameObject"></param>
        public void RefreshPriority( GameObject topGameObject)
        {
            // The other cards get sibling indices 0, 1, 2 and so on, ordered by world x, so cards
            // further right draw on top. Example: x values -2, 0 and 3 give indices 0, 1 and 2.
            GetCards()
              .Where( card => card.gameObject != topGameObject )
              .OrderBy( card =>  card.transform.position.x)
              .ForEach( ( idx, card ) => card.gameObject.transform.SetSiblingIndex( idx ) );

            //一番上にしたいものがあるのならば
            if ( topGameObject != null ) 
            {
                // Last sibling is drawn last, so the given card appears above every other card.
                topGameObject.transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// カードインデックスから手札の場所を取得
        /// </summary>
        /// <returns>The card from index.</returns>
        public int GetHandIndexFromCardIndex( int cardIndex )
        {
            // Returns the card's position in m_Hands, which is insertion order, or -1. The
            // function-lock checks use this position.
            for ( int i = 0; i < m_Hands.Count; i++ ) {
                if ( m_Hands[i].CardInfo.Index == cardIndex ) {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// カードインデックスから手札の場所を取得
        /// </summary>
        /// <returns>The card from index.</returns>
        public HandCardController GetCardFromCardIndex( int cardIndex )
        {
            foreach ( var card in m_Hands ) {
                if ( card.CardInfo.Index == cardIndex ) {
                    return card;
                }
            }

            return null;
        }

        public IEnumerable<HandCardController> GetCards()
        {
            // Reads Count on every step instead of using the list enumerator, so the list can
            // change while this is iterated.
            for (int i = 0; i < m_Hands.Count; ++i)
            {
                yield return m_Hands[i];
            }
        }

        /// <summary>
        /// カードIDから持っているインデックスを取得
        /// </summary>
        public List<int> GetCardIndexesByCardId( CardID cardId )
        {
            var indexes = new List<int>();
            foreach( var hand in m_Hands )
            {
                if( hand.CardInfo.CardId == cardId )
                {
                    indexes.Add( hand.CardInfo.Index );
                }
            }
            return indexes;
        }

        /// <summary>
        /// 手札情報の初期化
        /// </summary>
        public void Clear()
        {
            // Always removes the first card until none remain. Each removed object is deactivated.
            while ( HandCount > 0 ) {
                RemoveHandCardFromCardIndex( m_Hands[ 0 ].CardInfo.Index );
            }
        }

        /// <summary>
        /// 手札の抽出
        /// </summary>
        public CardInfo ExtractCard( int cardIndex )
        {
            CardInfo card = null;
            // The break matters: RemoveHandCardFromCardIndex changes m_Hands, so the foreach must
            // not continue. Returns null when no card has that index.
            foreach ( var hand in m_Hands ) {
                if ( hand.CardInfo.Index == cardIndex ) {
                    card = hand.CardInfo;
                    RemoveHandCardFromCardIndex( cardIndex );
                    break;
                }
            }
            return card;
        }

        /// <summary>
        /// 手札の抽出
        /// </summary>
        public void RemoveHandCardFromCardIndex( int cardIndex )
        {
            // The index must be held, since the found card is used directly. Slots are not
            // realigned here; ParameterUpdate calls AlignCards after its removals.
            var card = GetCardFromCardIndex( cardIndex );
            m_Hands.Remove( card );
            card.ObjectActivateChange( false );
        }

        /// <summary>
        /// 手札のセット状態更新
        /// </summary>
        public void AlignCards()
        {
            // Slots follow the card index. Example: held indices 8, 2 and 5 go to slots 0, 1 and 2
            // as 2, 5 and 8. RefreshPriority then redoes the draw order.
            GetCards()
                .OrderBy( card => card.CardInfo.Index )
                .ForEach( ( idx, card ) => SetHandCardPos( card.gameObject, idx ) );

            RefreshPriority( null );
        }

        /// <summary>
        /// 手札の位置を合わせる
        /// </summary>
        void SetHandCardPos( GameObject card, int index )
        {
            Transform trs = GetHandCardPos( index );
            RectTransform rTrs = trs.GetComponent<RectTransform>();
            HandCardController desc = card.GetComponent<HandCardController>();

            // A card being dragged keeps its pointer position and drag scale. Its visibility, sync
            // target and tap state are still updated.
            if ( !desc.IsDragObject ) {
                desc.SetPos( trs.position );
                desc.SetScale( m_cardScale );
            }

            // Numbers, syncing to the anchor and tapping are all on only in the Large view.
            desc.SetNumberVisible( m_WindowViewType == HandWindowViewType.Large );
            desc.SetSyncTarget( rTrs, m_WindowViewType == HandWindowViewType.Large );
            desc.SetTapObjectEnabled( m_WindowViewType == HandWindowViewType.Large );
        }

        /// <summary>
        /// 手札の位置取得
        /// </summary>
        public Transform GetHandCardPos( int index )
        {
            // Index must be below the anchor set's child count. AddCard keeps the card count
            // within that limit.
            return m_handPositions.GetChild( index );
        }

        private void OnHandBeginDrag( GameObject gameObject )
        {
            // The card is moved under the drag root, so it is no longer part of the hand holder's
            // sibling order while dragged.
            m_PrevRoot = gameObject.transform.parent;
            gameObject.transform.SetParent( m_DragCardRoot );
            gameObject.GetComponent<HandCardController>().SetScale( kCardScaleDrag );

            onBeginDragEvent.Invoke( gameObject );
        }

        private void OnHandEndDrag( GameObject gameObject )
        {
            gameObject.transform.SetParent( m_PrevRoot );
            // The resting scale is reapplied, since the view may have changed during the drag.
            gameObject.GetComponent<HandCardController>().SetScale( m_cardScale );

            onEndDragEvent.Invoke( gameObject );
        }

        /// <summary>
        /// 移動可能かどうかの設定
        /// </summary>
        public void SetIsMove( bool isMove )
        {
            // The stored value already includes the turn and view checks. A later SetIsLock(false)
            // can restore moving only if this result was true.
            m_IsHandMove = isMove && 
                SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn() && 
                m_WindowViewType == HandWindowViewType.Large;

            bool moveable = m_IsHandMove && !m_IsHandLock;

            foreach( var card in m_Hands )
            {
                // Cards being dragged when moving is disabled are ended at once, so they snap back
                // and raise the end event.
                if( !moveable && card.IsDragObject ) 
                {
                    card.GetComponent<HandCardMoveController>().DragEnd();
                }
                card.SetIsMove( moveable );
            }
        }
        public void SetIsLock( bool isLock )
        {
            m_IsHandLock = isLock;
            // Re-runs SetIsMove with the stored flag. This also re-checks the turn and the view
            // type.
            SetIsMove( m_IsHandMove );
        }

        /// <summary>
        /// すべてのカードを操作可能にする
        /// </summary>
        public void HandObjectAllActivate()
        {
            foreach( var card in m_Hands )
            {
                card.SetActive( true );
            }
        }
        /// <summary>
        /// 手札の表示・非表示設定
        /// </summary>
        public void HandMaskVisibleChange( bool isView )
        {
            m_IsHandCover = isView;
            HandMaskViewUpdate();
        }

        /// <summary>
        /// 手札の表示・非表示設定
        /// </summary>
        void HandMaskViewUpdate()
        {
            // The cast tests whether the cover object exists. In the Trigger view neither cover is
            // shown.
            if ( (bool)m_HandCoverNormal ) {
                m_HandCoverNormal.SetActive(m_IsHandCover && m_WindowViewType == HandWindowViewType.Medium);
            }
            if ( (bool)m_HandCoverLarge ) {
                m_HandCoverLarge.SetActive( m_IsHandCover && m_WindowViewType == HandWindowViewType.Large );
            }
        }

        /// <summary>
        /// 表裏反転
        /// </summary>
        public void HandCardMaskVisibleChange(bool value)
        {
            foreach( var card in m_Hands )
            {
                // Forces every card's cover to the given state. HandCardMaskVisibleUpdate instead
                // lets each card decide from its own info.
                card.OnCoverVisibleChange( value );
            }
        }

        /// <summary>
        /// 情報により表裏反転
        /// </summary>
        public void HandCardMaskVisibleUpdate()
        {
            foreach ( var card in m_Hands ) {
                card.OnCoverUpdate();
            }
        }


        /// <summary>
        /// 強制実行を許可する
        /// </summary>
        /// <param name="list"></param>
        public void OverridePermitOn( List<int> list )
        {
            for( int i = 0; i < list.Count; i++ )
            {
                // Each index must be held, since the card is used directly.
                var hand = GetCardFromCardIndex( list[ i ] );

                // 機能ロックの適用を受ける場合は、強制フラグを封じておく
                if ( !SingletonMonoBehaviour<FunctionLockController>.Instance.IsHandOverride( GetHandIndexFromCardIndex( hand.CardInfo.Index ) ) )
                {
                    continue;
                }

                var ovr = hand.GetComponent<OverrideController>();
                ovr.SetIsLock( false );
            }
        }

        /// <summary>
        /// 強制実行を止める
        /// </summary>
        public void OverridePermitOff()
        {
            for( int i = 0; i < m_Hands.Count; i++ )
            {
                // Locks every held card, whether or not OverridePermitOn had unlocked it.
                var hand = m_Hands[ i ];
                var ovr = hand.GetComponent<OverrideController>();
                ovr.SetIsLock( true );
            }
        }
        #endregion
    }
}
