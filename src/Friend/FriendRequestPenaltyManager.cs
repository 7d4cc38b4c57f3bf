/*
 * Lazily created, process-wide holder of the friend currently under a friend-battle request
 * penalty. SetPenalty stores the target id and starts a 30-second timer that sets the property
 * back to the empty string. Subscribers to penaltyTargetId, such as the footer's battle button,
 * react to both changes. Each timer clears whatever id is current when it fires, so penalizing A
 * and then B ten seconds later lets A's timer clear B's entry at the 30-second mark.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace Friend
{
    public class FriendRequestPenaltyManager
    {
        private FriendRequestPenaltyManager() { }

        private static FriendRequestPenaltyManager incetance = null;

        public static FriendRequestPenaltyManager Incetance
        {
            get
            {
                if (incetance == null)
                {
                    incetance = new FriendRequestPenaltyManager();
                }

                return incetance;
            }
        }

        public ReactiveProperty<string> penaltyTargetId = new ReactiveProperty<string>();

        public void SetPenalty(string targetId)
        {
            penaltyTargetId.Value = targetId;

            int penaltyTime = 30;

            Observable.Timer(TimeSpan.FromSeconds((double)penaltyTime)).Take(1).Subscribe(_ =>
            {
                penaltyTargetId.Value = string.Empty;
            });
        }

    }
}
