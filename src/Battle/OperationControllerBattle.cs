/*
 * Operation controller for a live battle played by the local player. Init caches the hand window,
 * card detail window, auto-attack button, the scene's CemeteryControllers and three
 * cemetery-opening buttons, and later calls use those cached references, so Init must run first.
 * Lock and UnLock pause and resume the turn timer and turn hand dragging and field movement off
 * and on, and UnLock reopens them only on the player's own turn. The HandLock variants resize the
 * hand window and then hide it, recording the two flags that IsHandLock and IsCardDetailLock
 * report until HandLockRelease clears them.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace Battle
{
    public class OperationControllerBattle : OperationControllerBase
    {
        private SelfHandWindowSwitchController  m_HandWindow        = null;         // 自分側の手札ウィンドウ
        private CardDetailController 			m_CardDetailWindow  = null;         // カードの詳細ウィンドウ
        private AutoAttackButton                m_AutoAttack        = null;
        private List<CemeteryController>        m_CemeteryWindows   = new List<CemeteryController>();   // 墓地ウィンドウのリスト
        private List<Button>                    m_CemeteryButtons   = new List<Button>();               // 墓地を開くボタンのリスト
        private bool                            m_IsHandLock        = false;
        private bool                            m_IsCardDetailLock  = false;


        protected override void Init()
        {
            m_HandWindow = BattleObjects.Get<SelfHandWindowSwitchController>(EObject.SelfHandWindowSwitchController);
            m_CardDetailWindow = BattleObjects.Get<CardDetailController>(EObject.CardDetail);
            m_AutoAttack = BattleObjects.Get<AutoAttackButton>(EObject.AutoAttack);

            // FindObjectsOfType returns only objects active when Init runs, so a cemetery window
            // created or enabled later is never added to the list.
            var cemeteryWindows = UnityEngine.Object.FindObjectsOfType<CemeteryController>();
            for (int i = 0; i < cemeteryWindows.Length; i++)
            {
                m_CemeteryWindows.Add(cemeteryWindows[i]);
            }

            // These three buttons are the self player's cemetery button and the CP indicator
            // buttons for both sides; CemeteryButtonLock and CemeteryButtonUnLock toggle them
            // together.
            m_CemeteryButtons.Add(BattleObjects.Get(EObject.PlayersSelfCemeteryButton).GetComponent<Button>());
            m_CemeteryButtons.Add(BattleObjects.Get(EObject.IndicatorsCPSelfCemeteryButton).GetComponent<Button>());
            m_CemeteryButtons.Add(BattleObjects.Get(EObject.IndicatorsCPOpponentCemeteryButton).GetComponent<Button>());

            // Both flags start cleared, so IsHandLock and IsCardDetailLock report false until a
            // HandLock variant runs.
            m_IsHandLock        = false;
            m_IsCardDetailLock  = false;
        }


        /// <summary>
        /// 入力を不能状態にする
        /// </summary>
        public override void Lock()
        {
            // タイマーを一旦止める
            SingletonMonoBehaviour<UITurnEndChecker>.Instance.OnTimerStop();
            // Takes raycasts off the turn-end checker's button, and UnLock gives them back.
            SingletonMonoBehaviour<UITurnEndChecker>.Instance.SetButtonRaycast(false);
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Hands.SetIsLock(true);
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Field.SetIsMove(false);
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Hands.AlignCards();  // HandLockでなく単体で呼ぶのは、AlignCards()内でロック解除を見ているため
            SingletonMonoBehaviour<UITargetCursorManager>.Instance.Hide();
            // Ends any card-drag CP animation in progress and hides the auto-attack button; UnLock
            // does not show that button again.
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.CpLarge.OnCardDragCPAnimationEnd();
            m_AutoAttack.Hide();
        }


        /// <summary>
        /// 入力を可能状態にする
        /// </summary>
        public override void UnLock()
        {
            // タイマーを再開させる
            SingletonMonoBehaviour<UITurnEndChecker>.Instance.OnTimerResume();
            SingletonMonoBehaviour<UITurnEndChecker>.Instance.SetButtonRaycast(true);

            // On the opponent's turn, UnLock resumes the timer and the turn-end button, but the
            // hand stays locked and the field stays unmovable until an UnLock runs on the self
            // turn.
            if (SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn())
            {
                SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Hands.SetIsLock(false);
                SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Field.SetIsMove(true);
            }
        }


        /// <summary>
        /// ウィンドウを閉じる
        /// </summary>
        public override void CloseWindow(bool isCemeteryClose = false)
        {
            // 詳細ウィンドウ
            m_CardDetailWindow.Close();

            // 墓地ウィンドウ
            if (isCemeteryClose)
            {
                // Only when isCemeteryClose is true; HandLock passes false, so cemetery windows
                // stay open while the hand is locked.
                for (int i = 0; i < m_CemeteryWindows.Count; i++)
                {
                    m_CemeteryWindows[i].HideCemetoryWindow();
                }
            }
        }


        /// <summary>
        /// 手札カードを見れないようにする 
        /// デフォルトは全て隠す(Normalになる)
        /// </summary>
        public override void HandLock(bool isCardDetailLock = true)
        {
            // isCardDetailLock defaults to true, so a plain HandLock() also reports the detail
            // view as locked.
            m_IsHandLock = true;
            m_IsCardDetailLock = isCardDetailLock;
            // The hand window is hidden, and the CloseWindow(false) call closes the card detail
            // window but leaves cemetery windows open.
            m_HandWindow.SetActive(false);

            // ウィンドウを閉じる
            CloseWindow(false);
        }


        /// <summary>
        /// 最小表示
        /// </summary>
        /// <param name="isCardDetailLock"></param>
        public override void HandLockNormal(bool isCardDetailLock = true)
        {
            // Each variant first changes the hand window's size and then calls HandLock, so all
            // three end with the window hidden and the hand-lock flag set.
            m_HandWindow.LargeToNormal();
            HandLock(isCardDetailLock);
        }


        /// <summary>
        /// 中程度の表示
        /// </summary>
        /// <param name="isCardDetailLock"></param>
        public override void HandLockLarge(bool isCardDetailLock = true)
        {
            m_HandWindow.HandWindowNormalToLarge();
            HandLock(isCardDetailLock);
        }


        /// <summary>
        /// 手札を隠す ※最大表示
        /// </summary>
        public override void HandLockTriggerZone(bool isCardDetailLock = true)
        {
            m_HandWindow.TriggerZoneSmallToLarge();
            HandLock(isCardDetailLock);
        }


        /// <summary>
        /// 手札見れるようにする
        /// </summary>
        public override void HandLockRelease()
        {
            // Clears both flags together, whatever isCardDetailLock value HandLock was given.
            m_IsHandLock = false;
            m_IsCardDetailLock = false;
            m_HandWindow.SetActive(true);
        }

        public override void CemeteryButtonLock()
        {
            for (int i = 0; i < m_CemeteryButtons.Count; i++)
            {
                m_CemeteryButtons[i].interactable = false;
            }

            // Besides disabling the buttons, this closes every cached cemetery window;
            // CemeteryButtonUnLock only re-enables the buttons and reopens nothing.
            for (int i = 0; i < m_CemeteryWindows.Count; i++)
            {
                m_CemeteryWindows[i].HideCemetoryWindow();
            }
        }

        public override void CemeteryButtonUnLock()
        {
            for (int i = 0; i < m_CemeteryButtons.Count; i++)
            {
                m_CemeteryButtons[i].interactable = true;
            }
        }

        /// <summary>
        /// 手札表示がロックされているか
        /// </summary>
        public override bool IsHandLock()
        {
            return m_IsHandLock;
        }

        /// <summary>
        /// 詳細表示がロックされているか
        /// </summary>
        public override bool IsCardDetailLock()
        {
            return m_IsCardDetailLock;
        }
    }
}
