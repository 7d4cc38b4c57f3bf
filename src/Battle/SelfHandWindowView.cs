/*
 * Shows the local player's hand window in one of three layouts (Medium, Large or Trigger) and
 * keeps the hand cards and trigger zone in step. m_views maps each layout to its view object.
 * SetViewType shows the matching view, except that Trigger shows the Medium and trigger-zone views
 * together. The three On transition methods record the previous layout and apply the new one to
 * this view, the HandsController and the TriggerZoneController. They then choose a clip on the
 * players-self Animator based on the previous layout. Awake must run first, since it fills m_views
 * and caches the controllers.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Utilities.UI;

namespace Battle
{
    public class SelfHandWindowView : MonoBehaviour
    {
        [SerializeField]
        private TriggerZoneController m_triggerZoneController;

        [SerializeField]
        private GameObject m_Normal = null;// 通常サイズビュー

        [SerializeField]
        private GameObject m_Large = null;// 拡大サイズビュー

        [SerializeField]
        private GameObject m_LargeTriggerZone = null;// トリガーゾーンが開いた時のサブビュー

        private HandsController m_selfHandCardController = null;// 自身の手札UIコントローラー

        private static readonly string kObjPath_selfHandCardController = "Hand";

        /// <summary>
        /// Holds the enum's default value until the first SetViewType; OnNormalToLarge tests for
        /// that value.
        /// </summary>
        private HandWindowViewType m_Type = default(HandWindowViewType);

        private GameObject m_TriggerZoneNormal;

        private static readonly string kObjPath_selfTriggerZoneNormal = "TriggerZones/TriggerZoneNormal";

        private Animator m_HandAnim;

        private static readonly string AnimHash_LargeIn = "HandWindowLargeView_In";
        private static readonly string AnimHash_NormalIn = "HandWindowNormalView_In";
        private static readonly string AnimHash_TriggerIn = "LargeTriggerZone_In";
        private static readonly string AnimHash_TriggerOut = "LargeTriggerZone_Out";

        private Dictionary<HandWindowViewType, GameObject> m_views = new Dictionary<HandWindowViewType, GameObject>();

        public bool IsWindowAnimation()
        {
            // Polls layer 0 of the shared Animator; true while the last played transition has not
            // finished.
            return !m_HandAnim.IsAnimationEnd(0);
        }

        void Awake()
        {
            // 表示UIを登録する
            m_views.Add(HandWindowViewType.Medium, m_Normal);
            m_views.Add(HandWindowViewType.Large, m_Large);
            m_views.Add(HandWindowViewType.Trigger, m_LargeTriggerZone);
            // キャッシュ
            m_selfHandCardController = BattleObjects.Get<Transform>(EObject.PlayersSelf).FindChild(kObjPath_selfHandCardController).GetComponent<HandsController>();
            m_TriggerZoneNormal = BattleObjects.Get<Transform>(EObject.PlayersSelf).FindChild(kObjPath_selfTriggerZoneNormal).gameObject;
            m_HandAnim = BattleObjects.Get<Animator>(EObject.PlayersSelf);
        }

        public void SetViewType(HandWindowViewType type)
        {
            // A non-Trigger type shows exactly one view. For example, Large turns on m_Large and
            // turns off m_Normal and m_LargeTriggerZone. Trigger keeps the normal view visible
            // under the trigger-zone sub-view and hides only the large view.
            m_Type = type;
            if(type != HandWindowViewType.Trigger)
            {
                foreach (var view in m_views)
                {
                    view.Value.SetActive(view.Key == type);
                }
            }
            else
            {
                m_views[HandWindowViewType.Medium].SetActive(true);
                m_views[HandWindowViewType.Large].SetActive(false);
                m_views[HandWindowViewType.Trigger].SetActive(true);
            }
        }

        public void OnNormalToLarge()
        {
            var beforeType = m_Type;
            SetViewType(HandWindowViewType.Large);
            m_selfHandCardController.SetViewType(HandWindowViewType.Large);
            m_triggerZoneController.SetViewType(TriggerZoneViewType.Small);

            // Leaving Trigger plays the trigger-zone out clip, and coming from the default value
            // plays the large in clip. Any other previous layout changes the views with no
            // animation.
            if(beforeType == HandWindowViewType.Trigger)
            {
                m_HandAnim.Play(AnimHash_TriggerOut);
                // Evaluates the Animator at zero time so the new state applies this frame rather
                // than at the next Animator update.
                m_HandAnim.Update(0.0f);
            }
            else if (beforeType == default(HandWindowViewType))
            {
                m_HandAnim.Play(AnimHash_LargeIn);
                m_HandAnim.Update(0.0f);
            }
            
        }

        public void OnLargeToNormal()
        {
            var beforeType = m_Type;
            SetViewType(HandWindowViewType.Medium);
            m_selfHandCardController.SetViewType(HandWindowViewType.Medium);
            m_triggerZoneController.SetViewType(TriggerZoneViewType.Medium);
            // Re-enables the normal trigger zone object on the way back to Medium.
            m_TriggerZoneNormal.SetActive(true);

            // Trigger to Medium plays the trigger-zone out clip, Large to Medium plays the normal
            // in clip, and Medium to Medium plays nothing.
            if (beforeType == HandWindowViewType.Trigger)
            {
                m_HandAnim.Play(AnimHash_TriggerOut);
                m_HandAnim.Update(0.0f);
            }
            else if (beforeType == HandWindowViewType.Large)
            {
                m_HandAnim.Play(AnimHash_NormalIn);
                m_HandAnim.Update(0.0f);
            }
        }

        public void OnTriggerZoneNormalToLarge()
        {
            var beforeType = m_Type;
            // Applies Medium to all three parts before Trigger, so the hand and trigger-zone
            // controllers each receive Medium and then their final Trigger or Large value.
            SetViewType(HandWindowViewType.Medium);
            m_selfHandCardController.SetViewType(HandWindowViewType.Medium);
            m_triggerZoneController.SetViewType(TriggerZoneViewType.Medium);
            SetViewType(HandWindowViewType.Trigger);
            m_selfHandCardController.SetViewType(HandWindowViewType.Trigger);
            m_triggerZoneController.SetViewType(TriggerZoneViewType.Large);
            m_TriggerZoneNormal.SetActive(true);

            // Skipped when already in Trigger, so a repeated call does not restart the in clip.
            if (beforeType != HandWindowViewType.Trigger)
            {
                m_HandAnim.Play(AnimHash_TriggerIn);
                m_HandAnim.Update(0.0f);
            }

        }

    }
}
