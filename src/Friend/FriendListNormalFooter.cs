/*
 * Drives a friend's footer buttons for replay, friend battle and options. Initialize disposes any
 * subscriptions left by an earlier call, runs SetData as a nested coroutine and then wires the
 * option button. SetData turns replay and battle off outside the "topmenu" and "casualmenu"
 * scenes. Otherwise it asks ReplayManager for the friend's replay and uses the replayRequest
 * counter to drop stale answers. It also wires the battle button, which opens a dialog and sets a
 * penalty in FriendRequestPenaltyManager; the shared penaltyTargetId keeps that button disabled
 * for this friend until the value changes.
 */
using System;
using System.Collections;
using Alralin.Modules.Data;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using General;
using Mission;
using Terminal;
using Reward;
using Result;
using TopMenu;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Friend
{
    public class FriendListNormalFooter : MonoBehaviour
    {
        [SerializeField]
        private Button replayButton;
        [SerializeField]
        private Button friendBattleButton;
        [SerializeField]
        private Button optionButton;
        [SerializeField]
        private GameObject optionDialogPrefab;
        [SerializeField]
        private GameObject friendBattleDialogPrefab;

        private IDisposable replayButtonAction;
        private IDisposable friendBattleButtonAction;
        private IDisposable optionButtonAction;
        private IDisposable penaltyCancelAction;
        /// <summary>
        /// Raised by each SetData call that reaches the replay request; each callback compares its
        /// captured copy with it, so only the newest request changes the button.
        /// </summary>
        private int replayRequest;

        public IEnumerator Initialize(IFriend userData)
        {
            // Disposing here keeps a footer that is reused for another friend from stacking click
            // handlers; all subscriptions are also tied to this component through AddTo.
            if (replayButtonAction != null)
            {
                replayButtonAction.Dispose();
                replayButtonAction = null;
            }

            if (friendBattleButtonAction != null)
            {
                friendBattleButtonAction.Dispose();
                friendBattleButtonAction = null;
            }

            if (optionButtonAction != null)
            {
                optionButtonAction.Dispose();
                optionButtonAction = null;
            }

            if (penaltyCancelAction != null)
            {
                penaltyCancelAction.Dispose();
                penaltyCancelAction = null;
            }

            // SetData contains no yield other than its early exit, so it finishes before the
            // option button is wired; the option button therefore works in every scene, even where
            // replay and battle are disabled.
            yield return SetData(userData);

            // ThrottleFirst accepts one click and ignores the rest for 1000 ms, so a double tap
            // opens one dialog; the dialog is parented two levels above the
            // FriendDetailController's object.
            this.optionButtonAction = optionButton.OnClickAsObservable().ThrottleFirst(TimeSpan.FromMilliseconds(1000)).Subscribe(_ =>
            {
                var optionDialogObj = SingletonMonoBehaviour<FriendDetailController>.Instance.gameObject.transform.parent.parent.gameObject.CreateAddChild(optionDialogPrefab, true);
                var optionDialog = optionDialogObj.GetComponent<FriendOptionDialog>();
                optionDialog.SetFriendData(userData.UserId);
                optionDialog.Initialize(null, null, null, true);
            }).AddTo(this);
        }

        private IEnumerator SetData(IFriend userData)
        {
            // Only these two scene names allow replay and battle; in any other scene both buttons
            // become non-interactable and no click handler is subscribed for them.
            var currentScene = CurrentSceneManager.Instance.ActiveScene;
            if (currentScene != "topmenu" && currentScene != "casualmenu")
            {
                replayButton.interactable = false;
                friendBattleButton.interactable = false;
                yield break;
            }


            // Example: two Initialize calls in quick succession take requests 1 and 2; when the
            // answer for 1 arrives, replayRequest is already 2, so that answer is ignored.
            int request = ++replayRequest;
            ReplayManager.Instance.GetReplay(userData.UserId, (replay, ex) =>
            {
                // The null check covers the footer being destroyed before the callback runs; an
                // answer for a friend shown before the last Initialize is dropped.
                if (replayButton == null || request != replayRequest)
                {
                    return;
                }

                // A missing replay or one with an empty History leaves the button disabled.
                if (replay == null || replay.History.Count == 0)
                {
                    var se = replayButton.GetComponent<CommonButtonSEListener>();
                    if (se != null)
                    {
                        replayButton.interactable = false;
                    }

                    return;
                }

                // The click fades out over 0.2 seconds, and only after the fade does it record the
                // scene to return to, point the touch pointer's canvas at the main camera, set the
                // REPLAY_OTHER mode and the replay info, and finally load "Terminal".
                replayButton.interactable = true;
                replayButtonAction = replayButton.OnClickAsObservable().Subscribe(_ =>
                {
                    SingletonMonoBehaviour<FadeManager>.Instance.FadeOut(0.2f, () =>
                    {
                        FriendListDefine.isButtonOpen = false;
                        CurrentSceneManager.Instance.CurrentScene.Value = CurrentSceneManager.Instance.ActiveScene;
                        FindObjectOfType<TouchPointer>().GetComponent<Canvas>().worldCamera = Camera.main;
                        SingletonMonoBehaviour<GameDataManager>.Instance.TerminalMode = GameDataManager.eTerminalMode.REPLAY_OTHER;
                        // These GameDataManager values are assigned before the Terminal scene load
                        // begins.
                        SingletonMonoBehaviour<GameDataManager>.Instance.SelectReplay = TerminalUtility.SetupPlayerReplayInfo(replay, userData.UserId);

                        SingletonMonoBehaviour<AssetLoader>.Instance.LoadScene("Terminal", false).Subscribe().AddTo(this);
                    });
                }).AddTo(this);
                replayButton.GetComponent<CommonButtonSEListener>().enabled = true;
            });



            // The battle click is not throttled; instead the handler disables the button itself
            // once the dialog is open and the penalty is set.
            friendBattleButton.GetComponent<CommonButtonSEListener>().enabled = true;
            this.friendBattleButtonAction = friendBattleButton.OnClickAsObservable().Subscribe(_ =>
            {
                var friendBattleDialogObj = SingletonMonoBehaviour<FriendDetailController>.Instance.gameObject.transform.parent.parent.gameObject.CreateAddChild(friendBattleDialogPrefab, true);
                var friendBattleDialog = friendBattleDialogObj.GetComponent<FriendBattleDialog>();
                friendBattleDialog.Initialize(userData.UserId, userData.Name);

                FriendRequestPenaltyManager.Incetance.SetPenalty(userData.UserId);

                friendBattleButton.interactable = false;
            }).AddTo(this);

            // Restores the disabled state when the footer is rebuilt for a friend who is still the
            // penalty target, e.g. when it is reopened within the 30 seconds.
            if (FriendRequestPenaltyManager.Incetance.penaltyTargetId.Value == userData.UserId)
            {
                friendBattleButton.interactable = false;
            }
            else
            {
                friendBattleButton.interactable = true;
            }

            // The button is enabled again whenever penaltyTargetId turns into any other value,
            // such as the empty string at expiry or another friend's id; because ReactiveProperty
            // emits its current value on subscribe, this also runs once at once.
            this.penaltyCancelAction = FriendRequestPenaltyManager.Incetance.penaltyTargetId.Where(userId => userId != userData.UserId).Subscribe(_ => friendBattleButton.interactable = true).AddTo(this);
        }
    }
}
