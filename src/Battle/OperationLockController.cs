/*
 * Turns player input on and off during battle. Lock and UnLock control the turn-end timer, the
 * turn-end button, the player's hand and field cards and the auto-attack button. The HandLock
 * methods set the hand window to a size, hide it and close the card-detail and cemetery windows.
 * HandLockRelease shows the window again, and IsHandLock reports the current state. Init caches
 * the windows it uses, so it has to run before the other methods.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Battle
{
    public class OperationLockController : SingletonMonoBehaviour<OperationLockController>
    {
        SelfHandWindowSwitchController		m_HandWindow;    // 自分のハンドウィンドウの切り替え管理
        CardDetailController				m_CardDetailWindow;    // カード詳細ウィンドウのコントローラー
        /// <summary>
        /// Filled once in Init with every CemeteryController in the scene at that time; windows
        /// created later are not in the list.
        /// </summary>
        List<CemeteryController>			m_CemeteryWindows = new List<CemeteryController>();    // 墓地ウィンドウのコントローラー
		AutoAttackButton					m_AutoAttack;

        /// <summary>
        /// Set by HandLock and cleared only by HandLockRelease.
        /// </summary>
        bool                              m_IsHandLock;    // 手札を操作不能の状態にしているかどうか

        public bool IsHandLock 
        {
            get { return m_IsHandLock; } 
        }  

        protected override void Init()
        {
            // キャッシュの保存
            m_HandWindow = BattleObjects.Get<SelfHandWindowSwitchController>(EObject.SelfHandWindowSwitchController);
            m_CardDetailWindow = BattleObjects.Get<CardDetailController>(EObject.CardDetail);
			m_AutoAttack	   = BattleObjects.Get<AutoAttackButton>(EObject.AutoAttack);

            // シーン上にある墓地ウィンドウのコントローラーをすべて取得
            var list = Object.FindObjectsOfType<CemeteryController>();
            for (int i=0; i<list.Length; i++)
            {
                m_CemeteryWindows.Add(list[i]);
            }

            m_IsHandLock = false;
        }

		/// <summary>
		/// バトルフィールドのカード操作を制限する
		/// ターンチェンジボタンの操作を制限する
		/// </summary>
        public void Lock()
        {
            // Stops the turn timer and blocks clicks on the turn-end button, then locks the hand,
            // stops field cards from moving and re-aligns the hand.
            SingletonMonoBehaviour<UITurnEndChecker>.Instance.OnTimerStop();
            SingletonMonoBehaviour<UITurnEndChecker>.Instance.SetButtonRaycast(false);
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Hands.SetIsLock(true);
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Field.SetIsMove(false);
			SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Hands.AlignCards();
            SingletonMonoBehaviour<UITargetCursorManager>.Instance.Hide();
            // Ends any CP animation that started while a card was dragged.
            SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.CpLarge.OnCardDragCPAnimationEnd();
			m_AutoAttack.Hide();
        }

        public void UnLock()
        {
            SingletonMonoBehaviour<UITurnEndChecker>.Instance.OnTimerResume();
            SingletonMonoBehaviour<UITurnEndChecker>.Instance.SetButtonRaycast(true);
            // The turn timer and the button come back in any case, but the hand and the field are
            // unlocked only during the player's own turn.
            if (SingletonMonoBehaviour<BattleContext>.Instance.IsSelfTurn())
            {
                SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Hands.SetIsLock(false);
                SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.Field.SetIsMove(true);
            }
        }

        /// <summary>
        /// Closes the card detail and asks every cached cemetery window to hide, whether it is open
        /// or not.
        /// </summary>
        public void CloseWindow()
        {
            // カード詳細を閉じる
            m_CardDetailWindow.Close();

            // 墓地ウィンドウが開いていたら閉じる
            for (int i=0; i< m_CemeteryWindows.Count; i++)
            {
                m_CemeteryWindows[i].HideCemetoryWindow();
            }
        }

        /// <summary>
        /// 手札の操作を出来ないように制限をかける
        /// </summary>
        public void HandLock()
        {
            // Sets the flag before hiding the window, so IsHandLock is already true when the
            // windows close.
            m_IsHandLock = true;
            // 手札のウィンドウを閉じる
            m_HandWindow.SetActive(false);
            CloseWindow();
        }

        /// <summary>
        /// 通常状態→非表示
        /// </summary>
        public void HandLockNormal()
        {
            // Sets the hand window to normal size first, then hides it.
            m_HandWindow.LargeToNormal();
            HandLock();
        }

        /// <summary>
        /// 拡大状態→非表示
        /// </summary>
        public void HandLockLarge()
        {
            // Sets the hand window to large size first, then hides it.
            m_HandWindow.HandWindowNormalToLarge();
            HandLock();
        }
		
		/// <summary>
		/// Sets the trigger zone to large first, then hides the hand window.
		/// </summary>
		public void HandLockTriggerZone()
        {
            m_HandWindow.TriggerZoneSmallToLarge();
            HandLock();
        }

        /// <summary>
        /// HandLockを使用したら、戦闘フィールドを操作できない状態になります。
		/// 「拡大状態→通常状態」の際に使用
        /// 戦闘フィールドの操作可能状態に戻すときに使用する
        /// </summary>
        public void HandLockRelease()
        {
            // Shows the hand window again but does not restore the size the HandLock variants set.
            m_IsHandLock = false;
            m_HandWindow.SetActive(true);
        }
    }
}
