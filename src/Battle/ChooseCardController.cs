/*
 * A single selectable card view in the paged choose window, with a card image and a cursor child
 * that marks selection. The window sets the card and its list index through Initialize and sets
 * selection through SetIsChoose. A click only forwards this view to the registered callback; the
 * view never changes its own selection.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Battle
{
    /// <summary>
    /// カード選択処理
    /// </summary>
    public class ChooseCardController : MonoBehaviour , IPointerClickHandler
    {
        private BattleCardImage m_CardImage;
        private Image m_SelectedCursor;
        /// <summary>
        /// Index into the window's view list, not this view's slot position. It is set by
        /// Initialize and is what the window stores as a pick.
        /// </summary>
        private int m_Index;

        public int Index { get { return m_Index; } }
        public bool IsChoose { get; private set; }
        
        private UnityAction<ChooseCardController> onClick;

        private static readonly string ObjPath_Cursor = "cursor";

        private void Awake()
        {
            m_CardImage = GetComponent<BattleCardImage>();
            m_SelectedCursor = transform.FindChild(ObjPath_Cursor).GetComponent<Image>();
            // Starts unselected so the cursor is hidden before the first Initialize.
            SetIsChoose(false);
        }

        /// <summary>
        /// 登録処理
        /// </summary>
        public void SetCallBack(UnityAction<ChooseCardController> callBack)
        {
            onClick = callBack;
        }

        /// <summary>
        /// 情報の初期化
        /// </summary>
        /// <param name="cardInfo">カード情報</param>
        public void Initialize(CardInfo cardInfo,int index)
        {
            m_CardImage.Initialize(cardInfo);
            m_Index = index;
        }

        /// <summary>
        /// 選択状態の変更
        /// </summary>
        /// <param name="isChoose">選択状態</param>
        public void SetIsChoose(bool isChoose)
        {
            IsChoose = isChoose;
            m_SelectedCursor.gameObject.SetActive(isChoose);    // アクティブの設定
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks that arrive before SetCallBack are ignored.
            if (onClick != null)
            {
                onClick(this);
            }
        }
    }
}
