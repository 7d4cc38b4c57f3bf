/*
 * Holds the switches that allow or block player actions in battle, where true means allowed, plus
 * whitelist slots that let one hand or unit position through while its general switch is off. Four
 * setters also push the new state to the scene: the turn timer, the turn end button, the three
 * cemetery buttons and the trigger zone's raycast target. The other switches and slots only store
 * a value for other code to read through the properties and the Is checks. Init unlocks everything
 * through AllActivate(true), and AllActivate resets every whitelist slot to -1 whichever way it
 * sets the switches.
 */
using UnityEngine;

namespace Battle
{
    // FunctionLockController は操作などを封印する際に使用する
    public class FunctionLockController : SingletonMonoBehaviour<FunctionLockController>
    {
        // タイマー
        private bool m_Timer;

        // ターンエンドボタン
        private bool m_TurnEndButton;

        // 墓地ボタン
        private bool m_CemeteryButton;
        /// <summary>
        /// These paths are looked up under the Players and IndicatorsCP objects each time
        /// CemeteryButton is set, so they must match the scene hierarchy.
        /// </summary>
        private static readonly string ObjPath_CemeteryButton = "Self/SelfHandWindowView/Large/HandWindow/ShowCemeteryWindowButton";
        private static readonly string ObjPath_CemeteryButtonSelf = "CP_zone_01/ShowCemeteryWindowButton";
        private static readonly string ObjPath_CemeteryButtonOpponent = "CP_zone_02/ShowCemeteryWindowButton";

        // カード詳細(ヘルプ)
        private bool m_CardDetail; // 基本操作
        /// <summary>
        /// -1 lets every hand card's detail open; any other value allows only that hand position.
        /// </summary>
        private int m_CardDetailHandPermit; // ホワイトリスト指定
        /// <summary>
        /// -1 allows every unit's detail; any other value allows only that position, and only on
        /// the own field.
        /// </summary>
        private int m_CardDetailUnitPermit;

        // ユニット(フィールド上)
        private bool m_Unit; // 基本操作
        /// <summary>
        /// Read only while m_Unit is false; IsUnitOperation then allows just this position.
        /// </summary>
        private int m_UnitPermit; // ホワイトリスト指定
        private bool m_UnitEvacuation; // 退却
        private bool m_UnitAttack; // アタック

        // 手札
        private bool m_Hand; // 基本操作
        /// <summary>
        /// Read only while m_Hand is false; IsHandOperation then allows just this position.
        /// </summary>
        private int m_HandPermit; // ホワイトリスト指定
        private bool m_HandSummons; // サモンズ指定

        // 上書き
        private int m_HandOverridePermit;
        private bool m_Override;

        // 捨て札
        private bool m_Discard;

        // トリガーゾーン
        private bool m_TriggerZone;


        #region property

        public bool Timer
        {
            get
            {
                return m_Timer;
            }
            set
            {
                m_Timer = value;
                // The turn timer's lock is the inverse of this switch, so setting Timer to false
                // locks it.
                SingletonMonoBehaviour<UITurnEndChecker>.Instance.DebugTimerLock(!value);
            }
        }
        public bool TurnEndButton
        {
            get
            {
                return m_TurnEndButton;
            }
            set
            {
                m_TurnEndButton = value;
                // The button is enabled only when this switch is on and it is the local player's
                // turn; setting it to true during the opponent's turn leaves it inactive.
                SingletonMonoBehaviour<UITurnEndChecker>.Instance.SetButtonActive(value && SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn());
            }
        }

        public bool CemeteryButton
        {
            get
            {
                return m_CemeteryButton;
            }
            set
            {
                m_CemeteryButton = value;
                //全プレイヤーの墓地ボタンに関する設定を行う
                BattleObjects.Get(EObject.Players).transform.FindChild(ObjPath_CemeteryButton).GetComponent<UnityEngine.UI.Button>().interactable = value;
                // Each of the three buttons gets both interactable and its Image raycastTarget
                // set, so a locked button neither reacts nor catches touches.
                BattleObjects.Get(EObject.IndicatorsCP).transform.FindChild(ObjPath_CemeteryButtonSelf).GetComponent<UnityEngine.UI.Button>().interactable = value;
                BattleObjects.Get(EObject.IndicatorsCP).transform.FindChild(ObjPath_CemeteryButtonOpponent).GetComponent<UnityEngine.UI.Button>().interactable = value;
                BattleObjects.Get(EObject.Players).transform.FindChild(ObjPath_CemeteryButton).GetComponent<UnityEngine.UI.Image>().raycastTarget = value;
                BattleObjects.Get(EObject.IndicatorsCP).transform.FindChild(ObjPath_CemeteryButtonSelf).GetComponent<UnityEngine.UI.Image>().raycastTarget = value;
                BattleObjects.Get(EObject.IndicatorsCP).transform.FindChild(ObjPath_CemeteryButtonOpponent).GetComponent<UnityEngine.UI.Image>().raycastTarget = value;
            }
        }

        public bool CardDetail
        {
            get
            {
                return m_CardDetail;
            }
            set
            {
                m_CardDetail = value;
            }
        }

        public int CardDetailHandPermit
        {
            get
            {
                return m_CardDetailHandPermit;
            }
            set
            {
                m_CardDetailHandPermit = value;
            }
        }

        public int CardDetailUnitPermit
        {
            get
            {
                return m_CardDetailUnitPermit;
            }
            set
            {
                m_CardDetailUnitPermit = value;
            }
        }

        public bool Unit
        {
            get
            {
                return m_Unit;
            }
            set
            {
                m_Unit = value;
            }
        }
        public int UnitPermit
        {
            get
            {
                return m_UnitPermit;
            }
            set
            {
                m_UnitPermit = value;
            }
        }
        public bool UnitEvacuation
        {
            get
            {
                return m_UnitEvacuation;
            }
            set
            {
                m_UnitEvacuation = value;
            }
        }
        public bool UnitAttack
        {
            get
            {
                return m_UnitAttack;
            }
            set
            {
                m_UnitAttack = value;
            }
        }

        public bool Hand
        {
            get
            {
                return m_Hand;
            }
            set
            {
                m_Hand = value;
            }
        }
        public int HandPermit
        {
            get
            {
                return m_HandPermit;
            }
            set
            {
                m_HandPermit = value;
            }
        }
        public bool HandSummons
        {
            get
            {
                return m_HandSummons;
            }
            set
            {
                m_HandSummons = value;
            }
        }

        public int HandOverridePermit
        {
            get
            {
                return m_HandOverridePermit;
            }
            set
            {
                m_HandOverridePermit = value;
            }
        }
        public bool Override
        {
            get
            {
                return m_Override;
            }
            set
            {
                m_Override = value;
            }
        }

        public bool Discard
        {
            get
            {
                return m_Discard;
            }
            set
            {
                m_Discard = value;
            }
        }

        public bool TriggerZone
        {
            get
            {
                return m_TriggerZone;
            }
            set
            {
                m_TriggerZone = value;
                // Also switches the trigger zone handler's raycast target, so the zone stops
                // receiving touches while locked.
                BattleObjects.Get<UnityEngine.UI.RaycastTarget>(EObject.TriggerZoneHandler).raycastTarget = value;
            }
        }

        /**
        * @fn			Init()
        * @brief		プロテクトメソッド
        * @detail		初期化処理
        */
        protected override void Init()
        {
            // Starts with every switch on and no whitelist set.
            AllActivate(true);
        }

        /// <summary>
        /// The permits go to -1 whatever activate is, so AllActivate(false) leaves every switch off
        /// with no position let through. The setters with scene side effects run too, so those
        /// objects must be present.
        /// </summary>
        public void AllActivate(bool activate)
        {
            Timer = activate;
            TurnEndButton = activate;
            CemeteryButton = activate;

            CardDetail = activate;
            CardDetailHandPermit = -1;
            CardDetailUnitPermit = -1;

            Unit = activate;
            UnitPermit = -1;
            UnitAttack = activate;
            UnitEvacuation = activate;

            Hand = activate;
            HandPermit = -1;
            HandSummons = activate;

            HandOverridePermit = -1;
            Override = activate;

            Discard = activate;

            TriggerZone = activate;
        }

        /// <summary>
        /// With the switch on, any position passes; with it off, only m_UnitPermit passes, e.g.
        /// m_Unit false and UnitPermit 2 accepts index 2 and rejects 0.
        /// </summary>
        public bool IsUnitOperation(int listIndex)
        {
            if (m_Unit)
                return true;
            else
                return (m_UnitPermit == listIndex);
        }

        /// <summary>
        /// Same rule as IsUnitOperation, with m_Hand and m_HandPermit.
        /// </summary>
        public bool IsHandOperation(int listIndex)
        {
            if (m_Hand)
                return true;
            else
                return (m_HandPermit == listIndex);
        }

        /// <summary>
        /// Same rule as IsUnitOperation, with m_Override and m_HandOverridePermit.
        /// </summary>
        public bool IsHandOverride(int listIndex)
        {
            if (m_Override)
                return true;
            else
                return (m_HandOverridePermit == listIndex);
        }

        /// <summary>
        /// Reads only the permit, not m_CardDetail; -1 lets every position through.
        /// </summary>
        public bool IsHandCardDetail(int listIndex)
        {
            if (m_CardDetailHandPermit == -1)
                return true;
            else
                return (m_CardDetailHandPermit == listIndex);
        }

        /// <summary>
        /// A set permit also needs isSelf, so no opponent unit's detail passes while a position is
        /// whitelisted.
        /// </summary>
        public bool IsUnitCardDetail(int listIndex, bool isSelf)
        {
            if (m_CardDetailUnitPermit == -1)
                return true;
            else
                return (m_CardDetailUnitPermit == listIndex && isSelf);
        }

        #endregion

    }
}
