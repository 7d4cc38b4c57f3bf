/*
 * Turns a press and the next release on a button into the release position minus the press
 * position, playing a touch sound at each press. Take(1) on the release stream pairs each press
 * with only the first release after it, and y is positive for an upward drag in screen
 * coordinates.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace General.MascotActis
{
    /// <summary> 
    /// 上下にスワイプしたときを検知するトリガー 
    /// </summary> 
    public static class MascotActisTouchTrigger
    {
        public static IObservable<Vector2> SwipeAsObservable(this Button button)
        {
            var start = button.OnPointerDownAsObservable().Select(pointerData => pointerData.position);
            var end = button.OnPointerUpAsObservable().Select(pointerData => pointerData.position).Take(1);

            return start.SelectMany(startPos => { SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(CommonSEManager.CueId.kTouch); return end.Select(endPos => endPos - startPos); });
        }
    }
}
