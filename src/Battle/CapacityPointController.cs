/*
 * Tracks a player's capacity points (CP) and their cap, raising onCpChanged and onMaxCpChanged for
 * views. The cap starts at 2. OnTurnStart raises the cap by one up to 7, except on the first turn
 * of round 1, then refills CP to the cap.
 */
using System;

namespace Battle
{
    using UnityEngine;
    using UnityEngine.UI;
    using Alralin.Modules.StaticData;
    using Alralin.Modules.Managers;
    using DG.Tweening;
    using Alralin.Modules.StaticData.Types;

    public class CapacityPointController : MonoBehaviour
    {
        private int currentCapacityPoint;
        private int maxCapacityPoint = 2;

        [HideInInspector]
        public UnityEngine.Events.Custom.UnityEventInt onCpChanged = new UnityEngine.Events.Custom.UnityEventInt();
        [HideInInspector]
        public UnityEngine.Events.Custom.UnityEventInt onMaxCpChanged = new UnityEngine.Events.Custom.UnityEventInt();

        private void Start()
        {
            // CP starts at 0, so filling it to the initial cap of 2 fires onCpChanged(2) before
            // the cap itself is announced.
            RecoveryCapacityPointFull();
            onMaxCpChanged.Invoke(maxCapacityPoint);
        }

        /// <summary>
        /// 自ターンが開始したとき(選択前)の初期化処理。
        /// </summary>
        public void OnTurnStart()
        {
            //最大CPを上昇させられる場合はここで上昇させる
            TryUpMaxCapacityPoint();
            RecoveryCapacityPointFull();
        }

        private bool TryUpMaxCapacityPoint()
        {
            //1ラウンド目の1ターン目は無条件で最大値上昇不可。
            //最大値は7まで
            if (SingletonMonoBehaviour<BattleContext>.Instance.Progress.Round == 1 && SingletonMonoBehaviour<BattleContext>.Instance.Progress.Turn == Turn.First)
            {
                return false;
            }
            if (maxCapacityPoint >= 7)
            {
                return false;
            }

            maxCapacityPoint++;
            onMaxCpChanged.Invoke(maxCapacityPoint);
            return true;
        }

        public void RecoveryCapacityPoint(int addCp)
        {
            int before = currentCapacityPoint;

            // Recovery is clamped to 0..max, and the event fires only on a real change. With max 3
            // and CP 2, adding 3 gives 5, which is clamped to 3 and fires onCpChanged(3); adding
            // again changes nothing and fires nothing.
            currentCapacityPoint += addCp;
            currentCapacityPoint = Mathf.Clamp(currentCapacityPoint, 0, maxCapacityPoint);

            if (before != currentCapacityPoint)
            {
                onCpChanged.Invoke(currentCapacityPoint);
            }
        }

        public void RecoveryCapacityPointFull()
        {
            RecoveryCapacityPoint(maxCapacityPoint);
        }

        public void UseCapacityPoint(int cp)
        {
            // Spending is not clamped and fires onCpChanged every time. CanUseCapacityPoint
            // reports whether CP covers a cost; without that check, spending 3 from 2 leaves -1.
            currentCapacityPoint -= cp;
            onCpChanged.Invoke(currentCapacityPoint);
        }

        public bool CanUseCapacityPoint(int cp)
        {
            return currentCapacityPoint >= cp;
        }


    }
}
