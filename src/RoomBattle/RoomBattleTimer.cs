/*
 * Wraps a UnityStopWatch as a one-shot timeout. Initialize stores the limit, the callback and a
 * name used in logs, and stops the watch. OnStart begins counting. Update stops the watch and
 * fires the callback once the elapsed seconds pass the limit.
 */
using System;
using UnityEngine;

namespace RoomBattle
{
    public class RoomBattleTimer : MonoBehaviour
    {
        [SerializeField]
        private UnityStopWatch m_Timer;

        private System.Action Callback;

        private float Timelimit { get; set; }

        private string Name { get; set; }

        void Start()
        {
            m_Timer.OnStop();
        }

        public void Initialize(float timelimit, Action callback, string name)
        {
            Callback = callback;
            Timelimit = timelimit;
            Name = name;

            // Stopping here means a new limit always waits for an explicit OnStart.
            m_Timer.OnStop();
        }

        public void OnStart()
        {
            Logging.Log("Start " + Name);
            Logging.Log(string.Format("Start {0} {1}", Name, Time.frameCount));
            m_Timer.OnStart();
        }

        public void OnStop()
        {
            Logging.Log(string.Format("Stop {0} {1}", Name, Time.frameCount));
            m_Timer.OnStop();
        }

        void Update()
        {
            // The comparison is strict: with a limit of 10, the callback fires on the first frame
            // whose reading is above 10.0, not at exactly 10.
            if (m_Timer != null && m_Timer.IsPlay() && m_Timer.GetNowSecond() > Timelimit)
            {
                Logging.Log(string.Format("TimeLimit {0} {1}", Name, Time.frameCount));
                // Stopping before the callback makes it fire once per start, and lets the callback
                // restart the timer with OnStart.
                m_Timer.OnStop();
                if (Callback != null)
                {
                    Callback();
                }
            }
        }
    }
}
