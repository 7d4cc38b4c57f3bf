/*
 * Shows the block-choice overlay for the player's own field. OnEntry highlights the units listed
 * as able to block and moves a block button over each one, then starts a ten-second timer when
 * FunctionLockController allows the timer. A tapped button, the non-block button and the timer
 * running out all go through OnSelected. OnSelected hides every button and target effect,
 * deactivates the object and passes the chosen unit index, or -1 for no block, to the callback
 * that OnEntry stored. Init runs lazily, once, from OnEntry, the Timer property or the tutorial
 * helpers.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using General;

namespace Battle
{
    public class BlockCommandController : MonoBehaviour
    {
        private static readonly string ObjPath_Button = "NonBlockButton";
        private static readonly string ObjPath_Time = "Waku/Time";
        private static readonly string ObjPath_Waku = "Waku";
        /// <summary>
        /// The position in this array is the button slot. OnEntry picks the slot with
        /// GetIndexFromUnitUnit, so that value has to stay between 0 and 4.
        /// </summary>
        private static readonly string[] ObjPath_BlockButtons = new string[]
        {
            "UnitButtonRoot/BlockButton_01",
            "UnitButtonRoot/BlockButton_02",
            "UnitButtonRoot/BlockButton_03",
            "UnitButtonRoot/BlockButton_04",
            "UnitButtonRoot/BlockButton_05"
        };

        /// <summary>
        /// Set by each OnEntry and invoked in OnSelected. It is not cleared afterwards, so it stays
        /// in place until the next OnEntry replaces it.
        /// </summary>
        private UnityAction<int> onBlockSelected;

        private TimeController m_Timer;
        /// <summary>
        /// Initializes on first read, so callers can reach the timer before OnEntry has ever run.
        /// </summary>
        public TimeController Timer
        {
            get
            {
                if (!m_IsInit)
                {
                    Init();
                }

                return m_Timer;
            }
        }
        private FieldControllerBase m_SelfField;

        private GameObject m_Infomation;

        private Button m_NonBlockButton;
        private List<Button> m_BlockButtons = new List<Button>();
        private bool m_IsInit;

        /// <summary>
        /// Adds the non-block click listener, so it must run only once. Every caller checks
        /// m_IsInit first.
        /// </summary>
        private void Init()
        {
            // 枠.
            m_Infomation = transform.FindChild(ObjPath_Waku).gameObject;

            // ブロックしない.
            m_NonBlockButton = transform.FindChild(ObjPath_Button).GetComponent<Button>();
            m_NonBlockButton.onClick.AddListener(OnNonBlock);
            // 残り時間制限.
            m_Timer = transform.FindChild(ObjPath_Time).GetComponent<TimeController>();
            // OnStop right after setting the ten-second limit keeps the timer idle until OnEntry
            // resets it and, when allowed, starts it.
            m_Timer.SetLimitTime(10);
            m_Timer.OnStop();

            // プレイヤー盤面.
            m_SelfField = BattleContext.Instance.PlayerSelf.Field;

            // ブロックボタン.
            for (int i = 0; i < ObjPath_BlockButtons.Length; ++i)
            {
                Button button = transform.FindChild(ObjPath_BlockButtons[i]).GetComponent<Button>();
                m_BlockButtons.Add(button);
            }

            m_IsInit = true;
        }

        // ブロックモードへ.
        public void OnEntry(List<int> canBlockList, UnityAction<int> selectCallBack, bool isForceBlock = false)
        {
            gameObject.SetActive(true);
            onBlockSelected = selectCallBack;

            if (!m_IsInit)
            {
                Init();
            }
            m_Infomation.SetActive(true);

            // ブロックしないボタン 強制時.
            m_NonBlockButton.gameObject.SetActive(!isForceBlock);

            // 表示種別変更
            for (int i = 0; i < canBlockList.Count; ++i)
            {
                // Each canBlockList value is a field index. GetIndexFromUnitUnit turns it into a
                // button slot, while the click reports unit.Info.Index.
                Unit unit = m_SelfField.GetUnitControllerFromIndex(canBlockList[i]);

                unit.SetTargetEffectActive(true);

                int idx = m_SelfField.GetIndexFromUnitUnit(canBlockList[i]);

                Button button = m_BlockButtons[idx];
                button.gameObject.SetActive(true);

                // Buttons are reused across entries. Clearing first makes one tap fire only the
                // current unit instead of every unit from earlier entries.
                button.onClick.RemoveAllListeners();
                // The lambda captures this iteration's local unit, so each button reports its own
                // unit.
                button.onClick.AddListener(() =>
                {
                    OnSelected(unit.Info.Index);
                });

                button.transform.position = unit.UI.transform.position;
            }

            // The timer is reset on every entry but only started when FunctionLockController
            // allows it, so with the timer locked it never ends and Update never auto-cancels.
            m_Timer.OnReset();

            // 行動パートの制御
            if (FunctionLockController.Instance.Timer)
            {
                m_Timer.OnStart();
            }
            else
            {
                // チュートリアルでFunctionLockに関係なくブロックボタンを使わない時に非表示にする.
                if (GameDataManager.Instance.BattleMode == GameDataManager.eBattleMode.TUTORIAL)
                {
                    // In a tutorial without the timer, the non-block button is still shown unless
                    // blocking is forced, but it can neither be pressed nor hit by raycasts. This
                    // class never sets these back.
                    m_NonBlockButton.interactable = false;
                    m_NonBlockButton.GetComponent<Image>().raycastTarget = false;
                }
            }
        }

        void Update()
        {
            // When the timer ends, this counts as choosing no block. OnSelected deactivates the
            // object, which stops further Update calls, so the callback fires once.
            if (m_Timer.IsEnd())
            {
                OnNonBlock();
            }
        }

        public void OnHide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows one button slot over the unit at that field position, without the frame or the
        /// non-block button. It adds no click listener, so the slot keeps whatever listener an
        /// earlier OnEntry left on it.
        /// </summary>
        public void TutorialButtonEnable(int index)
        {
            if (!m_IsInit)
            {
                Init();
            }

            gameObject.SetActive(true);
            Unit unit = m_SelfField.Units[index];
            m_BlockButtons[index].gameObject.SetActive(true);
            m_BlockButtons[index].transform.position = unit.UI.transform.position;

            m_Infomation.SetActive(false);
            m_NonBlockButton.gameObject.SetActive(false);
        }

        public void TutorialButtonRaycastEnable(int index, bool value)
        {
            if (!m_IsInit)
            {
                Init();
            }

            gameObject.SetActive(true);
            m_BlockButtons[index].GetComponent<Image>().raycastTarget = value;
        }

        /// <summary>
        /// Everything is hidden before the callback runs, so a callback that calls OnEntry again
        /// starts from a cleared overlay.
        /// </summary>
        public void OnSelected(int index)
        {
            AllBlockButtonDisable();
            OnHide();

            if (onBlockSelected != null)
                onBlockSelected.Invoke(index);
        }

        public void OnNonBlock()
        {
            OnSelected(-1);
        }

        private void AllBlockButtonDisable()
        {
            for (int i = 0; i < m_BlockButtons.Count; ++i)
            {
                m_BlockButtons[i].gameObject.SetActive(false);
            }

            // Clears the effect on every unit of the field, not only the units OnEntry
            // highlighted. The field is read fresh from the context here.
            FieldControllerBase field = BattleContext.Instance.PlayerSelf.Field;
            for (int i = 0; i < field.Units.Count; ++i)
            {
                field.Units[i].SetTargetEffectActive(false);
            }
        }
    }
}
