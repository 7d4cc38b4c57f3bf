/*
 * Abstract base for button sound-effect components: it takes pointer-down and click events and
 * leaves the sound choice to subclasses. It reports whether the not-interactable sound applies,
 * using an Inspector flag and a Button that is either assigned or looked up on the same GameObject
 * at Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace General
{
    public abstract class AButtonSEListener : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
    {
        [SerializeField, Tooltip( "ボタンが選択不可状態の時に、選択不可時の音へ切り替えるかどうか。" )]
        protected bool IsUseSENotInteractable = true;
        [SerializeField, Tooltip("選択不可の判定を取得するボタン。指定が無い場合、Start() 実行時にこのコンポーネントを持つ gameObject から GetComponent() を行います。")]
        protected UnityEngine.UI.Button Button;

        protected virtual void Start()
        {
            // A subclass that overrides Start must call base.Start. Otherwise an unassigned Button
            // stays null and IsPlaySENotInteractable returns false.
            if (this.Button == null)
            {
                this.Button = this.GetComponent<UnityEngine.UI.Button>();
            }
        }

        public abstract void OnPointerDown(PointerEventData eventData);
        public abstract void OnPointerClick(PointerEventData eventData);

        /// <summary>
        /// ボタンが選択不可状態の時に、選択不可時の音を鳴らす設定にありかつ選択不可状態であるならば true を返します。
        /// </summary>
        public virtual bool IsPlaySENotInteractable()
        {
            if ( this.Button == null )
            {
                return false;
            }
            // This is true only when the flag is on and the button is disabled.
            return this.IsUseSENotInteractable && !this.Button.interactable;
        }
    }
}
