/*
 * Counts a turn timer down with a UnityStopWatch, shown every frame as hundredths of a second on a
 * number viewer. SetWatcher queues callbacks at marks in hundredths, and they fire in queue order.
 * Each frame only the head watcher is checked. When the remaining time reaches its mark, the timer
 * is stopped if the watcher asks for it, the limit is set to the mark, the callback runs and the
 * watcher is dropped. In replay mode a watcher fires only while the timer is playing, and at once
 * if the replay menu is skipping. IsEnd then always reports false.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Battle
{
    public class TimeController : MonoBehaviour
    {
        /// <summary>
        /// A queued mark in seconds, with a flag to stop the timer and a callback that may be null.
        /// </summary>
        private class TimeWatcher
        {
            private float m_Time = 0;
            private bool m_IsStop = false;

            private UnityEngine.Events.UnityAction onCallBack = null;

            public TimeWatcher(float time, bool isStop, UnityEngine.Events.UnityAction callBack)
            {
                m_Time = time;
                m_IsStop = isStop;
                onCallBack = callBack;
            }

            public float Time
            {
                get { return m_Time; }
            }

            public bool IsStop
            {
                get { return m_IsStop; }
            }
            public void CallBack()
            {
                if (onCallBack != null)
                {
                    onCallBack();
                }
            }
        }

        private UnityStopWatch m_Timer = null;
        private General.SimpleNumberViewer m_Number = null;
        /// <summary>
        /// Lets SetLimitTime initialise the component when it is called before Awake.
        /// </summary>
        private bool m_IsInit = false;
        private bool m_IsReplayMode = false;
        private List<TimeWatcher> m_Watcher = new List<TimeWatcher>();

        public float RemainingSecond
        {
            get { return m_Timer.GetRemainingSecond(); }
        }

        void Awake()
        {
            if (!m_IsInit)
            {
                Init();
            }
        }

        void Init()
        {
            m_Timer = GetComponent<UnityStopWatch>();
            if (m_Timer == null)
            {
                m_Timer = gameObject.AddComponent<UnityStopWatch>();
            }
            // デフォルト値を初期化
            m_Timer.SetTimeLimit(60.0f);

            m_Number = GetComponent<General.SimpleNumberViewer>();
            // The replay flag is read once at initialisation and is not refreshed later.
            m_IsReplayMode = General.BattleData.eBattlePlayerMode.REPLAY == SingletonMonoBehaviour<General.GameDataManager>.Instance.BattleData.BattlePlayerMode;
            m_IsInit = true;
        }

        void Update()
        {
            if (m_Watcher.Count > 0)
            {
                // Only the head watcher is tested, so at most one watcher fires per frame. A later
                // watcher whose mark has already passed waits for the frames ahead of it.
                TimeWatcher wather = m_Watcher[0];
                bool isCall = false;
                if (m_IsReplayMode)
                {
                    // This cast requires the operation controller to be the replay type whenever
                    // replay mode is on.
                    OperationControllerReplay replay = (OperationControllerReplay)OperationControllerBase.Instance;
                    // リプレイ時はスキップ中なら時間を待たずに呼び出す
                    if (m_Timer.IsPlay())
                    {
                        if (m_Timer.GetRemainingSecond() <= wather.Time || replay.Menu.IsSkip)
                        {
                            isCall = true;
                        }
                    }
                }
                else
                {
                    if (m_Timer.GetRemainingSecond() <= wather.Time)
                    {
                        isCall = true;
                    }
                }
                if (isCall)
                {
                    if (wather.IsStop)
                    {
                        m_Timer.OnStop();
                    }
                    m_Timer.SetTimeLimit(wather.Time);
                    wather.CallBack();
                    // Remove deletes the first occurrence, which is this head entry.
                    m_Watcher.Remove(wather);
                }
            }
            DigitUpdate();
        }

        private void DigitUpdate()
        {
            // Seconds are converted to hundredths and truncated. For example, 12.345 s shows as
            // 1234.
            int value = (int)(m_Timer.GetRemainingSecond() * 100);

            m_Number.OnValueChange(value);
        }

        public void OnStart()
        {
            m_Timer.OnStart();
        }

        public void OnStop()
        {
            m_Timer.OnStop();
        }
        /// <summary>
        /// 時間のポーズを解除
        /// </summary>
        public void OnResume()
        {
            m_Timer.OnResume();
        }

        /// <summary>
        /// 時間のリセットをするコール
        /// </summary>
        public void OnReset()
        {
            m_Timer.OnReset();

            DigitUpdate();
        }

        public void OnAddTime(float Second)
        {
            m_Timer.AddTimeLimit(Second);
        }

        public void OnSubtractTime(float Second)
        {
            m_Timer.SubtractTimeLimit(Second);
        }

        /// <summary>
        /// タイマーが0になったか確認
        /// </summary>
		public bool IsEnd()
		{
			if( m_IsReplayMode )
			{
				return( false );
			}

			// True only when the remaining time is exactly 0.
			return m_Timer.GetRemainingSecond() == 0;
		}

		/// <summary>
		/// May run before Awake, so it initialises first. Init's default of 60 s is then replaced
		/// by the given value, which is in whole seconds.
		/// </summary>
		public void SetLimitTime(int value)
		{
			if( !m_IsInit )
			{
				Init();
			}
			m_Timer.SetTimeLimit(value);
		}

		/// <summary>
		/// タイマーが動いているか
		/// </summary>
		public bool IsPlay()
		{
			return m_Timer.IsPlay();
		}

        public void SetWatcher(int time, bool isStop, UnityEngine.Events.UnityAction callBack)
        {
            // The watcher time is in hundredths, the same unit the display uses. For example, 1500
            // becomes a mark at 15.0 s.
            m_Watcher.Add(new TimeWatcher(time / 100f, isStop, callBack));
        }


	}
}
