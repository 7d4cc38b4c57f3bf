/*
 * Lays invisible tap areas over units, hand cards and trigger-zone cards during a replay, so that
 * tapping one opens the card detail view. Awake finds the child roots and prebuilds pools of
 * inactive copies of the TapObject template. AddUnit, AddHand and AddTriggerCard each take a free
 * copy, or grow the pool, bind it to the target's RectTransform through SyncRectTransform and set
 * its tap callback. Each frame, Update first switches the visible hand area to the self player's
 * hand window type and moves the opponent cemetery window's button to match. It then frees any tap
 * area whose target is gone or inactive, so a later Add call can reuse it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Battle.Replay
{
    public class ReplayBaseTouchAreaController : MonoBehaviour
    {
        /// <summary>
        /// Paths are relative to this object; in Awake, HandSmall is stored under the Medium view
        /// type, HandLarge under Large and HandTrigger under Trigger.
        /// </summary>
        private static readonly string ObjPath_HandSmall = "HandArea/HandSmall";
        private static readonly string ObjPath_HandLarge = "HandArea/HandLarge";
        private static readonly string ObjPath_HandTrigger = "HandArea/HandTrigger";

        private static readonly string ObjPath_UnitRoot = "UnitRoot";
        private static readonly string ObjPath_CardRoot = "CardRoot";
        private static readonly string ObjPath_TriggerRoot = "TriggerRoot";

        private static readonly string ObjPath_TapObject = "TapObject";

        /// <summary>
        /// One hand area per view type; only the entry whose key equals m_HandType is kept active.
        /// </summary>
        private Dictionary<HandWindowViewType, GameObject> m_HandObjects = new Dictionary<HandWindowViewType, GameObject>();

        private GameObject m_UnitRoot;
        private GameObject m_CardRoot;
        private GameObject m_TriggerRoot;

        /// <summary>
        /// Template cloned for every pool entry, both the prebuilt ones and those added when a pool
        /// is full.
        /// </summary>
        private GameObject m_TapObjectBase;

        /// <summary>
        /// In these pools an inactive entry is free, and an active one is bound to a target through
        /// its SyncRectTransform.
        /// </summary>
        private List<GameObject> m_UnitRaycasts = new List<GameObject>();
        private List<GameObject> m_HandRaycasts = new List<GameObject>();
        private List<GameObject> m_TriggerRaycasts = new List<GameObject>();

        private PlayerController m_SelfPlayer;

        /// <summary>
        /// Last hand window type applied to the hand areas; HandUpdate compares it with the
        /// player's current type each frame to detect a change.
        /// </summary>
        private HandWindowViewType m_HandType;

        public void Awake()
        {
            // ==================================================
            // Hand
            // ==================================================
            m_HandObjects.Add(HandWindowViewType.Medium, transform.FindChild(ObjPath_HandSmall).gameObject);
            m_HandObjects.Add(HandWindowViewType.Large, transform.FindChild(ObjPath_HandLarge).gameObject);
            m_HandObjects.Add(HandWindowViewType.Trigger, transform.FindChild(ObjPath_HandTrigger).gameObject);

            // ==================================================
            // Unit, Card, Trigger
            // ==================================================
            m_UnitRoot = transform.FindChild(ObjPath_UnitRoot).gameObject;
            m_CardRoot = transform.FindChild(ObjPath_CardRoot).gameObject;
            m_TriggerRoot = transform.FindChild(ObjPath_TriggerRoot).gameObject;

            m_TapObjectBase = transform.FindChild(ObjPath_TapObject).gameObject;

            // BattleContext must already hold the self player when this Awake runs, since Start
            // and Update both use it.
            m_SelfPlayer = BattleContext.Instance.PlayerSelf;
            m_HandType = m_SelfPlayer.Hands.WindowType;

            // Prebuilt sizes are 11 unit, 7 hand and 4 trigger tap areas; SetRaycastObject adds
            // more when every entry in a pool is in use.
            for (int i = 0; i < 11; ++i)
            {
                var obj = GameObject.Instantiate(m_TapObjectBase);
                m_UnitRaycasts.Add(obj);
                // Each pool lives under its own root, and SetRaycastObject parents extra entries
                // to the parent of list[0].
                obj.transform.SetParent(m_UnitRoot.transform);
                obj.SetActive(false);
            }

            for (int i = 0; i < 7; ++i)
            {
                var obj = GameObject.Instantiate(m_TapObjectBase);
                m_HandRaycasts.Add(obj);
                obj.transform.SetParent(m_CardRoot.transform);
                obj.SetActive(false);
            }

            for (int i = 0; i < 4; ++i)
            {
                var obj = GameObject.Instantiate(m_TapObjectBase);
                m_TriggerRaycasts.Add(obj);
                obj.transform.SetParent(m_TriggerRoot.transform);
                obj.SetActive(false);
            }
        }

        private void Start()
        {
            // 通常それぞれの手札エリアにある
            // 墓地ボタンを押したときの設定
            m_HandType = HandWindowViewType.Medium;
            foreach (var pair in m_HandObjects)
                pair.Value.SetActive(pair.Key == m_HandType);

            // Both self hand areas open and close the same cemetery window; the Trigger area gets
            // no cemetery listener here.
            m_HandObjects[HandWindowViewType.Medium].transform.FindChild("CemeteryButton").GetComponent<Button>().onClick.AddListener(m_SelfPlayer.Cemetery.ToggleCemetoryWindowActive);
            m_HandObjects[HandWindowViewType.Large].transform.FindChild("CemeteryButton").GetComponent<Button>().onClick.AddListener(m_SelfPlayer.Cemetery.ToggleCemetoryWindowActive);

            // 相手の手札エリアにある
            // 墓地ボタンを押したときの設定
            transform.FindChild("OpponentCemeteryButton").GetComponent<Button>().onClick.AddListener(BattleContext.Instance.PlayerOpponent.Cemetery.ToggleCemetoryWindowActive);

            // UI参照
            m_HandObjects[HandWindowViewType.Medium].transform.FindChild("CemeteryButton").GetComponent<Button>().targetGraphic = BattleObjects.Get<Image>(EObject.IndicatorsCPSelfCemeteryButton);
            m_HandObjects[HandWindowViewType.Large].transform.FindChild("CemeteryButton").GetComponent<Button>().targetGraphic = BattleObjects.Get<Image>(EObject.PlayersSelfCemeteryButton);
            transform.FindChild("OpponentCemeteryButton").GetComponent<Button>().targetGraphic = BattleObjects.Get<Image>(EObject.IndicatorsCPOpponentCemeteryButton);
        }

        private void Update()
        {
            HandUpdate();
            // 手札タイプが変更された場合、合わせて墓地位置を調整

            RaycastUpdate();
        }

        private void HandUpdate()
        {
            // Acts only on a change, so the area switch and button sync run once per switch rather
            // than every frame.
            if (m_HandType != m_SelfPlayer.Hands.WindowType)
            {
                m_HandType = m_SelfPlayer.Hands.WindowType;

                foreach (var pair in m_HandObjects)
                    pair.Value.SetActive(pair.Key == m_HandType);

                // The opponent cemetery window's button is made to follow whichever self cemetery
                // button matches the current hand layout.
                var cemeteryButton = BattleObjects.Get<CemeteryWindowController>(EObject.CemeteryWindowOpponent).CemeteryButton;
                if (cemeteryButton != null)
                {
                    var sync = cemeteryButton.GetComponent<SyncRectTransform>();
                    // SyncRectTransform is added on the first switch only, and SetPosition(true)
                    // is applied only at that time.
                    if (sync == null)
                    {
                        sync = cemeteryButton.gameObject.AddComponent<SyncRectTransform>();
                        sync.SetPosition(true);
                    }

                    // Hidden in the Trigger layout; in Large it follows PlayersSelfCemeteryButton,
                    // and in Medium it follows IndicatorsCPSelfCemeteryButton.
                    cemeteryButton.gameObject.SetActive(m_HandType != HandWindowViewType.Trigger);
                    if (m_HandType == HandWindowViewType.Large)
                        sync.SetTarget(BattleObjects.Get<RectTransform>(EObject.PlayersSelfCemeteryButton));
                    else
                        sync.SetTarget(BattleObjects.Get<RectTransform>(EObject.IndicatorsCPSelfCemeteryButton));
                }
            }
        }

        private void RaycastUpdate()
        {
            // Frees each active entry whose sync target is null or destroyed, or whose check says
            // the target is no longer active; already inactive entries are skipped.
            Action<List<GameObject>, Func<GameObject, bool>> func = (list, isExist) =>
            {
                for (int i = 0; i < list.Count; ++i)
                {
                    if (list[i].activeSelf && (list[i].GetComponent<SyncRectTransform>().Target == null || !isExist(list[i].GetComponent<SyncRectTransform>().Target.gameObject)))
                        list[i].SetActive(false);
                }
            };

            func(m_UnitRaycasts, checkUnitTargetExist);
            func(m_HandRaycasts, checkHandTargetExist);
            func(m_TriggerRaycasts, checkTriggerTargetExist);
        }

        /// <summary>
        /// Expects the target to carry a UnitCanvasUIController and reads liveness from its unit's
        /// IsActiveObject.
        /// </summary>
        private bool checkUnitTargetExist(GameObject obj)
        {
            if (obj == null)
                return false;

            return obj.GetComponent<UnitCanvasUIController>().Unit.IsActiveObject;
        }

        /// <summary>
        /// Expects the target to carry a HandCardController and reads its IsActiveObject.
        /// </summary>
        private bool checkHandTargetExist(GameObject obj)
        {
            if (obj == null)
                return false;

            return obj.GetComponent<HandCardController>().IsActiveObject;
        }

        /// <summary>
        /// Expects the target to carry a TriggerZoneCardController and reads its IsActiveObject.
        /// </summary>
        private bool checkTriggerTargetExist(GameObject obj)
        {
            if (obj == null)
                return false;

            return obj.GetComponent<TriggerZoneCardController>().IsActiveObject;
        }

        /// <summary>
        /// Takes the first inactive entry, activates it, replaces its tap callback and binds it to
        /// the target. If every entry is active, it clones the template instead, so a pool only
        /// grows. For example, with 7 hand entries all bound, an eighth AddHand leaves a pool of 8.
        /// </summary>
        private void SetRaycastObject(List<GameObject> list, RectTransform target, UnityAction func)
        {
            for (int i = 0; i < list.Count; ++i)
            {
                if (!list[i].activeSelf)
                {
                    list[i].SetActive(true);

                    // Clears the callback left by the entry's previous target, so a tap opens only
                    // the new one.
                    list[i].GetComponent<TapDetectorRaycast>().onTaped.RemoveAllListeners();
                    list[i].GetComponent<TapDetectorRaycast>().onTaped.AddListener(func);

                    list[i].GetComponent<SyncRectTransform>().SetTarget(target);
                    return;
                }
            }

            // 空き無かったら追加         
            Debug.Log("空きが見つからなかったので追加");

            var obj = GameObject.Instantiate(m_TapObjectBase);
            list.Add(obj);
            // The prebuilt entries make sure list[0] exists, and its parent is this pool's root.
            obj.transform.SetParent(list[0].transform.parent);  // 最初のヤツから親を引っ張る
            obj.SetActive(true);

            obj.GetComponent<TapDetectorRaycast>().onTaped.RemoveAllListeners();
            obj.GetComponent<TapDetectorRaycast>().onTaped.AddListener(func);
            obj.GetComponent<SyncRectTransform>().SetTarget(target);
        }

        /// <summary>
        /// A tap opens the card detail with the unit's card, its level and its unit info.
        /// </summary>
        public void AddUnit(Unit unit)
        {
            SetRaycastObject(m_UnitRaycasts, unit.UI.GetComponent<RectTransform>(), () =>
            {
                BattleObjects.Get<CardDetailController>(EObject.CardDetail).Open(unit.Info.CardInfo, unit.Info.Lv, unit.Info);
            });
        }

        /// <summary>
        /// Hand cards open with their own card level and no unit info.
        /// </summary>
        public void AddHand(HandCardController hand)
        {
            SetRaycastObject(m_HandRaycasts, hand.GetComponent<RectTransform>(), () =>
            {
                BattleObjects.Get<CardDetailController>(EObject.CardDetail).Open(hand.CardInfo, hand.CardInfo.Lv, null);
            });
        }

        /// <summary>
        /// Trigger cards always open at level 1 with no unit info.
        /// </summary>
        public void AddTriggerCard(TriggerZoneCardController trigger)
        {
            SetRaycastObject(m_TriggerRaycasts, trigger.GetComponent<RectTransform>(), () =>
            {
                BattleObjects.Get<CardDetailController>(EObject.CardDetail).Open(trigger.CardInfo, 1, null);
            });
        }
    }
}
