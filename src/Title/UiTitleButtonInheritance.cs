/*
 * Wraps the data-inheritance button. Initialize forwards each click to the given action through a
 * UniRx subscription that AddTo disposes with this component. Calling Initialize twice adds a
 * second subscription, so the action then runs twice per click. SetVisible hides the whole button,
 * while SetEnableLaycastTarget keeps it visible but stops its image from catching taps.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Title
{
    public class UiTitleButtonInheritance : MonoBehaviour
    {
        [Tooltip("引き継ぎボタン")]
        [SerializeField]
        Button btnInheritance;

        public void Initialize(UnityEngine.Events.UnityAction onClick)
        {
            this.btnInheritance.OnClickAsObservable().Subscribe(_ => { onClick.Invoke(); }).AddTo(this);
        }

        public void SetVisible(bool i_visible)
        {
            if (btnInheritance == null)
            {
                return;
            }

            btnInheritance.gameObject.SetActive(i_visible);
        }

        /// <summary>
        /// ボタンのTapを有効にするかどうか
        /// </summary>
        public void SetEnableLaycastTarget(bool i_enable)
        {
            // Unlike SetVisible, this does not check btnInheritance for null, so the button must
            // be assigned in the inspector.
            btnInheritance.image.raycastTarget = i_enable;
        }
    }
} // end namespace Title
