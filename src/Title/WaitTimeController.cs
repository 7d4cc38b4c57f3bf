/*
 * Runs a restartable countdown as a coroutine and calls a callback when it reaches zero; any key
 * or touch while it counts resets it to the full duration.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Title
{
	public class WaitTimeController : MonoBehaviour
	{
		private float setTime;
		private float waitTime;
		private IEnumerator currentCoroutine;

		public UnityAction CallBackTimer
		{
			get;
			set;
		}

		public void StartTimer(float i_waitTime,UnityAction i_action = null)
		{
			// Stopping first cancels a running count and clears its callback, so only the newest
			// callback can fire.
			StopTimer();
			CallBackTimer = i_action;
			waitTime = setTime = i_waitTime;
			// With a zero or negative duration, the callback is stored but no coroutine starts, so
			// it is never called.
			if(setTime <= 0)
			{
				return;
			}
			currentCoroutine = UpdateTime();
			StartCoroutine(currentCoroutine);
		}

		public void StopTimer()
		{
			if (currentCoroutine != null)
			{
				StopCoroutine(currentCoroutine);
			}
			CallBackTimer = null;
		}

		private IEnumerator UpdateTime()
		{
			while (waitTime >0)
			{
				waitTime -= Time.deltaTime;
				//デバッグ時に決められてない入力処理に当たったら時間リセットしたいとき用
				if (IsInuptAny())
				{
					waitTime = setTime;			
				}
				yield return null;
			}
			if (CallBackTimer != null)
			{
				CallBackTimer();
			}		
		}

		private bool IsInuptAny()
		{
			return Input.anyKey || Input.touchCount != 0;
		}


	}
}
