/*
 * Draws one hand card: face or back image, category icon, element-coloured cost and level frames,
 * and the cost, BP and level numbers. Awake caches child components found by fixed paths. Start
 * chooses face or back once. Each setter then forwards a value to one cached component or to a
 * sprite from AtlasSpritesManager. Visibility of the numbers depends on the owner and card
 * category read from the sibling HandCardController.
 */
using Alralin.Modules.StaticData.Types;
using DG.Tweening;
using General;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Battle.Server;

namespace Battle
{
    public class HandCardView : MonoBehaviour
    {
        /// <summary>
        /// Paths are relative to the card. Each must exist, because Awake calls GetComponent or
        /// gameObject on the result.
        /// </summary>
        static readonly string ObjPath_CardType = "cardtype";
        static readonly string ObjPath_Cost = "dack_cost";
        static readonly string ObjPath_BP = "dack_bp/bp";
        static readonly string ObjPath_Lv = "dack_bp/Lv";
        static readonly string ObjPath_LvFrame = "dack_bp/cardLV";
        static readonly string ObjPath_Cover = "CardCover";

        private const int BpDigitNum = 5;

        private HandCardController m_HandCardController;
        private BattleCardImageReversible m_CardImage;
        private Image m_CardType;
        /// <summary>
        /// Shares the dack_cost object with m_Cost: the element sprite is the background and the
        /// cost number sits on it.
        /// </summary>
        private Image m_CostBase;

        private SimpleNumberViewer m_Cost;
        private SimpleNumberViewer m_Bp;
        private SimpleNumberViewer m_LvText;
        /// <summary>
        /// Sits under the same dack_bp parent as the BP and level numbers.
        /// </summary>
        private Image m_LvFrame;

        private GameObject m_Cover;

        void Awake()
        {
            m_HandCardController = GetComponent<HandCardController>();
            m_CardImage = GetComponent<BattleCardImageReversible>();
            m_CardType = transform.FindChild( ObjPath_CardType ).GetComponent<Image>();
            m_CostBase = transform.FindChild( ObjPath_Cost ).GetComponent<Image>();
            m_Cost = transform.FindChild( ObjPath_Cost ).GetComponent<SimpleNumberViewer>();
            m_Bp = transform.FindChild( ObjPath_BP ).GetComponent<SimpleNumberViewer>();
            m_LvText = transform.FindChild( ObjPath_Lv ).GetComponent<SimpleNumberViewer>();
            m_LvFrame = transform.FindChild( ObjPath_LvFrame ).GetComponent<Image>();
            m_Cover = transform.FindChild( ObjPath_Cover ).gameObject;
        }

        private void Start()
        {
            // Own cards are always shown face up. Opponent cards are shown face up only when the
            // operation controller reports the opponent's hand as open.
            if( m_HandCardController.IsSelf || SingletonMonoBehaviour<OperationControllerBase>.Instance.IsOppnentHandOpen )
            {
                ToFront();
            }
            else
            {
                ToBack();
            }
        }

        /// <summary>
        /// 表面にする
        /// </summary>
        public void ToFront()
        {
            m_CardImage.ToFront();
        }

        /// <summary>
        /// 裏面にする
        /// </summary>
        public void ToBack()
        {
            // Every child object returned by GetChildren is deactivated, including CardCover and
            // the number displays. ToFront does not reactivate them.
            m_CardImage.IsBackColorNone = true;
            m_CardImage.ToBack();

            // ステータスを非表示にする
            transform.GetChildren()
                .ForEach( ( GameObject chr ) => { chr.SetActive( false ); } );
        }

        /// <summary>
        /// カードのタイプ変更
        /// </summary>
        public void SetCardType( CardCategory category )
        {
            // Sprite comes from AtlasSpritesManager for the given category.
            m_CardType.sprite = SingletonMonoBehaviour<AtlasSpritesManager>.Instance.GetHandCardCategorySprite( category );
        }

        /// <summary>
        /// カードのエレメント変更
        /// </summary>
        public void SetElement( CardColor element )
        {
            // One element value recolours both the cost background and the level frame.
            m_CostBase.sprite = SingletonMonoBehaviour<AtlasSpritesManager>.Instance.GetCardCostElementSprite( element ); 
            m_LvFrame.sprite = SingletonMonoBehaviour<AtlasSpritesManager>.Instance.GetCardLvElementSprite( element );
        }

        /// <summary>
        /// カードのコスト変更
        /// </summary>
        public void SetCost( int cost )
        {
            m_Cost.OnValueChange( cost );
        }

        /// <summary>
        /// カードの裏面・表面変更
        /// </summary>
        public void SetCardCover( bool isView )
        {
            // Only toggles the CardCover child. Face and back are switched by ToFront and ToBack.
            m_Cover.SetActive( isView );
        }

        /// <summary>
        /// カードレベル変更
        /// </summary>
        public void SetLv( int lv )
        {
            m_LvText.OnValueChange( lv );
        }

        /// <summary>
        /// カードBP変更
        /// </summary>
        public void SetBp( int bp )
        {
            m_Bp.OnValueChange( bp );
        }

        /// <summary>
        /// 属性更新
        /// </summary>
        public void SetNumberVisible( bool visible )
        {
            // The category icon follows the flag. The cost does not use the flag: it shows for the
            // owner's cards unless they are Trigger cards, and never for opponent cards.
            m_CardType.gameObject.SetActive( visible );
            if( m_HandCardController.IsSelf )
            {
                m_Cost.gameObject.SetActive( m_HandCardController.CardInfo.BaseCardInfo.Category != CardCategory.Trigger );
            }
            else
            {
                m_Cost.gameObject.SetActive( false );
            }

            // Toggling the parent of the level text switches dack_bp, which also holds the BP
            // number and level frame, so all three appear or vanish together. Example: a visible
            // Monster shows them, a visible Trigger card or any card with visible false hides
            // them.
            if( visible &&
                ( m_HandCardController.CardInfo.BaseCardInfo.Category == CardCategory.Monster ||
                  m_HandCardController.CardInfo.BaseCardInfo.Category == CardCategory.EvoMonster ) )
            {
                // 表示するとき
                m_LvText.transform.parent.gameObject.SetActive( true );
            }
            else
            {
                // 上記以外
                m_LvText.transform.parent.gameObject.SetActive( false );
            }
        }
    }
}
