using UnityEngine.UI;

namespace Battle
{
    /// <summary>
    /// Spectator controller. Every operation does nothing, since a spectator has no input to lock
    /// and no hand of their own.
    /// </summary>
    public class OperationControllerSpectator : OperationControllerBase
    {
        /// <summary>
        /// 入力を不能状態にする
        /// </summary>
        public override void Lock()
        {
            // 何もさせない
        }


        /// <summary>
        /// 入力を可能状態にする
        /// </summary>
        public override void UnLock()
        {
            // 何もさせない
        }


        /// <summary>
        /// ウィンドウを閉じる
        /// </summary>
        public override void CloseWindow(bool isCemeteryClose = false)
        {
        }


        /// <summary>
        /// 手札カードを見れないようにする 
        /// デフォルトは全て隠す(Normalになる)
        /// </summary>
        public override void HandLock(bool isCardDetailLock = true)
        {
        }


        /// <summary>
        /// 最小表示
        /// </summary>
        /// <param name="isCardDetailLock"></param>
        public override void HandLockNormal(bool isCardDetailLock = true)
        {
        }


        /// <summary>
        /// 中程度の表示
        /// </summary>
        /// <param name="isCardDetailLock"></param>
        public override void HandLockLarge(bool isCardDetailLock = true)
        {
        }


        /// <summary>
        /// 手札を隠す ※最大表示
        /// </summary>
        public override void HandLockTriggerZone(bool isCardDetailLock = true)
        {
        }


        /// <summary>
        /// 手札見れるようにする
        /// </summary>
        public override void HandLockRelease()
        {
        }

        public override void CemeteryButtonLock()
        {
        }

        public override void CemeteryButtonUnLock()
        {
        }

        /// <summary>
        /// 手札表示がロックされているか
        /// </summary>
        public override bool IsHandLock()
        {
            // Always unlocked, so callers never treat the spectator view as locked.
            return false;
        }

        /// <summary>
        /// 詳細表示がロックされているか
        /// </summary>
        public override bool IsCardDetailLock()
        {
            return false;
        }
    }
}
