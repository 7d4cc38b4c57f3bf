/*
 * Switches the local player's hand window between normal and large size using two click areas.
 * Only one area is active at a time: in normal size the enlarge area listens, and in large size
 * the shrink area does. Each switch flips the areas through SwitchTouchArea and then calls
 * SelfHandWindowView, which changes the visible views and plays the transition animation. Start
 * wires the clicks, finds the view by name and starts in Medium, so the public methods rely on
 * Start having run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
    public class SelfHandWindowSwitchController : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_handWindowNormalToLarge = null;// 手札ウィンドウ「大」に切り替わるエリア

        [SerializeField]
        private GameObject m_largeToNormalSwitch = null;// 手札ウィンドウ「小」に切り替わるエリア

        private SelfHandWindowView m_selfHandWindowView = null;// 手札ウィンドウ

        private static readonly string kObjPath_selfHandWindowView = "SelfHandWindowView";

        /// <summary>
        /// True while layer 0 of the view's Animator has not reached the end of its current state.
        /// </summary>
        public bool IsWindowAnimation()
        {
            return m_selfHandWindowView.IsWindowAnimation();
        }
        void Start()
        {
            m_handWindowNormalToLarge.GetComponent<Utilities.UI.PointerClickDetector>().OnPointerClicked.AddListener(HandWindowNormalToLarge);
            m_largeToNormalSwitch.GetComponent<Utilities.UI.PointerClickDetector>().OnPointerClicked.AddListener(LargeToNormal);
            m_selfHandWindowView = UnityEx.FindComponent<SelfHandWindowView>(kObjPath_selfHandWindowView);
            SwitchTouchArea(true);
            m_selfHandWindowView.SetViewType(HandWindowViewType.Medium);
        }
        // 手札ウィンドウ小→大に切り替える
        public void HandWindowNormalToLarge()
        {
            // Hides the enlarge area and shows the shrink area before the view changes size.
            SwitchTouchArea(false);
            m_selfHandWindowView.OnNormalToLarge();
        }
        // トリガーゾーン手札ウィンドウ小→大に切り替える 
        public void TriggerZoneNormalToLarge()
        {
            // Leaves the same touch state as the plain enlarge, so LargeToNormal is the way back
            // from either.
            SwitchTouchArea(false);
            m_selfHandWindowView.OnTriggerZoneNormalToLarge();
        }
        public void TriggerZoneSmallToLarge()
        {
            // Has the same effect as TriggerZoneNormalToLarge.
            TriggerZoneNormalToLarge();
        }
        // 小画面に戻す
        public void LargeToNormal()
        {
            // Restores the normal touch state: the enlarge area listens again.
            SwitchTouchArea(true);
            m_selfHandWindowView.OnLargeToNormal();
        }
        // コントローラ有効化切り替え
        public void SetActive(bool active)
        {
            // Sets raycastTarget on both areas' RaycastTarget components and leaves which area is
            // active unchanged.
            m_handWindowNormalToLarge.GetComponent<RaycastTarget>().raycastTarget = active;
            m_largeToNormalSwitch.GetComponent<RaycastTarget>().raycastTarget = active;
        }
        // 手札ウィンドウ区分のタッチ領域切り替え
        private void SwitchTouchArea(bool isNormal)
        {
            // Keeps the two areas opposite: true means normal size, where only the enlarge area is
            // active.
            m_handWindowNormalToLarge.SetActive(isNormal);

            m_largeToNormalSwitch.SetActive(!isNormal);
        }
    }
}
