/*
 * Keeps a list of per-unit icon sets and, while open, moves every set to its next icon each time
 * more than a second of frame time has built up. Open and Close forward to every set.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Battle
{
    class SubInfoSpEffectIconController : MonoBehaviour
    {
        static readonly float TimerInterval = 1.0f;

        float m_Timer = 0.0f;
        bool m_IsOpen = false;
        List<SubInfoUnitUISpEffectIcons> m_Controllers = new List<SubInfoUnitUISpEffectIcons>();

        public void Add(SubInfoUnitUISpEffectIcons icon)
        {
            // There is no duplicate check, so a set added twice gets Next twice per step. A set
            // added while open is opened at once so it matches the rest.
            m_Controllers.Add(icon);
            if( m_IsOpen)
            {
                icon.Open();
            }
        }

        void Update()
        {
            if(m_IsOpen)
            {
                m_Timer += Time.deltaTime;
                // The comparison is strict and the timer resets to zero. For example, deltas 0.6 +
                // 0.6 = 1.2 trigger Next and the extra 0.2 is dropped, while a total of exactly
                // 1.0 waits another frame.
                if(m_Timer > TimerInterval)
                {
                    m_Timer = 0.0f;
                    foreach(var icon in m_Controllers)
                    {
                        icon.Next();
                    }
                }
            }
        }

        public void Open()
        {
            // Restarting the timer gives a full interval before the first step; Close leaves the
            // timer as it is.
            m_Timer = 0.0f;
            m_IsOpen = true;
            foreach (var icon in m_Controllers)
            {
                icon.Open();
            }
        }
        public void Close()
        {
            m_IsOpen = false;
            foreach (var icon in m_Controllers)
            {
                icon.Close();
            }
        }
    }
}
