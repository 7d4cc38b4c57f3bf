/*
 * A clickable slot over one hand position in the hand choose window, with an image child that
 * marks selection. The window assigns Index from child order and registers a callback. A click
 * only forwards this slot to the callback, which decides whether the selection changes.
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
    public class ChooseHandCardController : MonoBehaviour, IPointerClickHandler
    {
        private UnityAction<ChooseHandCardController> onClick;
        private Image m_SelectedImage;

        /// <summary>
        /// Slot position under the card root, assigned once by the window's Init.
        /// </summary>
        public int Index { get; set; }
        public bool IsChoose { get; private set; }

        private static readonly string ObjPath_Image = "Image";

        private void Awake()
        {
            m_SelectedImage = transform.FindChild(ObjPath_Image).GetComponent<Image>();
            SetIsChoose(false);
        }

        /// <summary>
        /// 登録処理
        /// </summary>
        public void SetCallBack(UnityAction<ChooseHandCardController> callBack)
        {
            onClick = callBack;
        }

        /// <summary>
        /// Switches the slot on or off and hides the highlight, but leaves IsChoose unchanged; the
        /// window calls SetIsChoose(false) right after to reset it.
        /// </summary>
        public void SetActive(bool isActive)
        {
            gameObject.SetActive(isActive);
            m_SelectedImage.gameObject.SetActive(false);
        }

        /// <summary>
        /// 選択状態の変更
        /// </summary>
        /// <param name="isChoose">選択状態</param>
        public void SetIsChoose(bool isChoose)
        {
            IsChoose = isChoose;
            m_SelectedImage.gameObject.SetActive(isChoose);    // アクティブの設定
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
