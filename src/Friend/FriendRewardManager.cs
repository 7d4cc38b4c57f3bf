/*
 * Fetches the friend bonus and shows it in the shared reward dialog. GetFriendReward calls OnClose
 * and returns at once when there are no friends or no network, and otherwise asks FriendManager
 * for the bonus. An error on ErrorLogging's ignore list also ends in OnClose. A result with packs
 * is parsed into a RewardInfo whose item list is passed to OpenFriendRewardWindow. That method
 * fills the dialog, ties the tutorial mask's raycast blocking to the item movement, hands over the
 * callbacks and opens the dialog.
 */
using General;
using UnityEngine;
using Alralin.Modules.Data.interfaces;
using System.Collections.Generic;
using Reward;
using Alralin.Modules.Managers;
using TopMenu;
using UniRx;

namespace Friend
{
    public class FriendRewardManager
    {

        public static void GetFriendReward(System.Action OnOpen = null, System.Action OnClose = null)
        {
            if(FriendManager.Instance.Friends.Count == 0)
            {
                OnClose?.Invoke();
                return;
            }

            if(Application.internetReachability == NetworkReachability.NotReachable)
            {
                OnClose?.Invoke();
                return;
            }

            FriendManager.Instance.GetBonus((ex, friendReward) =>
            {
                if (ex != null)
                {
                    if (SingletonMonoBehaviour<ErrorLogging>.Instance.IsIgnoreError(ex.Message))
                    {
                        OnClose?.Invoke();
                        return;
                    }

                    SingletonMonoBehaviour<ErrorLogging>.Instance.OnNetworkErrorFromErrorList(ex.Message);
                    // On an error that is not ignored neither OnOpen nor OnClose runs, so a caller
                    // that waits for OnClose gets no signal.
                    return;
                }

                var rewardInfo = new RewardInfo();

                var rewardData = friendReward;
                // A null result or one with null or empty Packs skips Parse, and the dialog opens
                // with the item list of a fresh RewardInfo.
                if (rewardData != null && rewardData.Packs != null && 0 < rewardData.Packs.Count)
                {
                    rewardInfo.Parse(rewardData);
                }

                OpenFriendRewardWindow(rewardInfo.ItemInfoList, OnOpen, OnClose);
            });
        }


        static void OpenFriendRewardWindow(List<RewardInfo.ItemInfo> rewardList, System.Action OnOpen = null, System.Action OnClose = null)
        {
            var commonDialogReward = SingletonMonoBehaviour<CommonDialogManager>.Instance.DialogReward;
            commonDialogReward.SetInfo(Result.ResultDefine.REWARD_DIALOG_TITLE, rewardList);

            // While items are moving the tutorial mask stops blocking raycasts, and it blocks
            // again when they stop; the per-frame observer emits its first value at once and ends
            // with the dialog's GameObject.
            commonDialogReward.ObserveEveryValueChanged(d => d.IsMovingItem()).Subscribe(isMoving =>
            {
                if (isMoving)
                {
                    SingletonMonoBehaviour<TopMenuTutorialManager>.Instance.Mask.blocksRaycasts = false;
                }
                else
                {
                    SingletonMonoBehaviour<TopMenuTutorialManager>.Instance.Mask.blocksRaycasts = true;
                }
            }).AddTo(commonDialogReward.gameObject);

            // Wrapping the callbacks in lambdas lets OnOpen and OnClose be null.
            commonDialogReward.SetAction(() => { OnOpen?.Invoke(); }, () => { OnClose?.Invoke(); });
            commonDialogReward.Open();
        }
    }
}
