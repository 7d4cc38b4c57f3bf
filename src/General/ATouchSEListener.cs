/*
 * Same base as the button variant, but it handles pointer-down only, and its not-interactable
 * check cannot be overridden.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace General {
    public abstract class ATouchSEListener : MonoBehaviour, IPointerDownHandler {

        [SerializeField, Tooltip( "ボタンが選択不可状態の時に、選択不可時の音へ切り替えるかどうか。" )]
        protected bool IsUseSENotInteractable = true;
        [SerializeField, Tooltip("選択不可の判定を取得するボタン。指定が無い場合、Start() 実行時にこのコンポーネントを持つ gameObject から GetComponent() を行います。")]
        protected UnityEngine.UI.Button Button;
        protected virtual void Start() {
            if ( this.Button == null ) {
                this.Button = this.GetComponent <UnityEngine.UI.Button>();
            }
        }

        public abstract void OnPointerDown( PointerEventData eventData);

        /// <summary>
        /// ボタンが選択不可状態の時に、選択不可時の音を鳴らす設定にありかつ選択不可状態であるならば true を返します。
        /// </summary>
        public bool IsPlaySENotInteractable() {
            // If no Button was assigned and none is found on the GameObject, the not-interactable
            // sound is never chosen.
            if ( this.Button == null ) {
                return false;
            }
            return this.IsUseSENotInteractable && !this.Button.interactable;
        }
    }
}
