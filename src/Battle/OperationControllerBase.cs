/*
 * Abstract singleton base for the battle, replay and spectator operation controllers. Other code
 * reaches whichever one is active through OperationControllerBase.Instance to lock or unlock
 * input, resize or hide the hand window, close windows and toggle cemetery buttons.
 */
using UnityEngine.UI;

namespace Battle
{
    public abstract class OperationControllerBase : SingletonMonoBehaviour<OperationControllerBase>
    {
        public bool IsOppnentHandOpen { get; set; }  // tureの場合はClosedであっても相手の手札を表にしたままにする

        public abstract void Lock();


        public abstract void UnLock();


        public abstract void CloseWindow(bool isCemeteryClose = false);


        public abstract void HandLock(bool isCardDetailLock = true);


        public abstract void HandLockNormal(bool isCardDetailLock = true);


        public abstract void HandLockLarge(bool isCardDetailLock = true);


        public abstract void HandLockTriggerZone(bool isCardDetailLock = true);


        public abstract void HandLockRelease();

        public abstract void CemeteryButtonLock();

        public abstract void CemeteryButtonUnLock();

        public abstract bool IsHandLock();            // 手札表示がロックされているか

        public abstract bool IsCardDetailLock();      // 詳細表示がロックされているか
    }
}
