/*
 * Plays the animations of one trigger zone slot button. Init stores the slot index and maps each
 * animation state to an Animator state hash, choosing the First or the Second clip set for
 * SetIdle, Set and Use. PlayAnim records whether the slot is Idle or Set and plays the mapped
 * clip. OnEnable replays the idle clip that matches the recorded state. Clips play only after
 * Init.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Battle
{
    /// <summary>
    /// トリガーゾーンに表示されてるボタンの制御クラス
    /// </summary>
    public class TriggerZoneButtonController : MonoBehaviour
    {
        /// <summary>
        /// Hashes are computed once and shared by every instance.
        /// </summary>
        private static readonly int AnimHash_Idle0 = Animator.StringToHash("TriggerButton_Idle0");
        private static readonly int AnimHash_Idle1_First = Animator.StringToHash("TriggerButton_Idle1_First");
        private static readonly int AnimHash_Idle1_Second = Animator.StringToHash("TriggerButton_Idle1_Second");
        private static readonly int AnimHash_Set_First = Animator.StringToHash("TriggerButton_Set_First");
        private static readonly int AnimHash_Set_Second = Animator.StringToHash("TriggerButton_Set_Second");
        private static readonly int AnimHash_Use_First = Animator.StringToHash("TriggerButton_Use_First");
        private static readonly int AnimHash_Use_Second = Animator.StringToHash("TriggerButton_Use_Second");

        /// <summary>
        /// Only two logical states exist. Use returns the slot to Idle, and SetIdle or Set keep it
        /// Set.
        /// </summary>
        public enum EState
        {
            Idle,
            Set,
        }

        public enum EAnimState
        {
            Idle,
            SetIdle,
            Set,
            Use,
        }

        private Animator m_Anim = null;

        /// <summary>
        /// ボタン自身が扱うべき状態
        /// </summary>
        private EState m_State = EState.Idle;
        /// <summary>
        /// 初期化されているかどうか
        /// </summary>
        private bool m_IsInit = false;
        /// <summary>
        /// 固有の初期化後は固有の情報を渡す
        /// </summary>
        private Dictionary<EAnimState, int> m_AnimList = new Dictionary<EAnimState, int>();

        /// <summary>
        /// 管理するインデックス
        /// </summary>
        private int m_TriggerIndex = -1;

        /// <summary>
        /// ボタン自身が扱うべき状態
        /// </summary>
        public EState State
        {
            get { return m_State; }
        }
        /// <summary>
        /// 管理するインデックス
        /// </summary>
        public int TriggerIndex
        {
            get { return m_TriggerIndex; }
        }

        public void Init(int index, bool isFirst)
        {
            m_TriggerIndex = index;
            m_IsInit = true;
            m_Anim = GetComponent<Animator>();
            m_State = EState.Idle;
            // Cleared first so that Init can run again. Dictionary.Add throws on a duplicate key.
            m_AnimList.Clear();
            m_AnimList.Add(EAnimState.Idle, AnimHash_Idle0);
            if (isFirst)
            {
                m_AnimList.Add(EAnimState.SetIdle, AnimHash_Idle1_First);
                m_AnimList.Add(EAnimState.Set, AnimHash_Set_First);
                m_AnimList.Add(EAnimState.Use, AnimHash_Use_First);
            }
            else
            {
                m_AnimList.Add(EAnimState.SetIdle, AnimHash_Idle1_Second);
                m_AnimList.Add(EAnimState.Set, AnimHash_Set_Second);
                m_AnimList.Add(EAnimState.Use, AnimHash_Use_Second);
            }
        }

        public void PlayAnim(EAnimState state)
        {
            // The state is recorded even before Init, but Init resets it to Idle, so that value
            // does not survive.
            switch (state)
            {
                case EAnimState.Idle:
                case EAnimState.Use:
                    m_State = EState.Idle;
                    break;

                case EAnimState.SetIdle:
                case EAnimState.Set:
                    m_State = EState.Set;
                    break;
            }

            if (!m_IsInit)
            {
                Debug.Log("初期化されてない");
                return;
            }

            //止めてから再生
            m_Anim.Update(0.0f);
            m_Anim.Play(m_AnimList[state]);
        }

        /// <summary>
        /// Re-enabling the object restarts the Animator. Replaying the idle clip for the recorded
        /// state keeps a Set slot showing its set idle, not the empty idle.
        /// </summary>
        void OnEnable()
        {
            if (!m_IsInit)
            {
                return;
            }
            m_Anim.Update(0.0f);
            if (m_State == EState.Idle)
            {
                m_Anim.Play(m_AnimList[EAnimState.Idle]);
            }
            else if (m_State == EState.Set)
            {
                m_Anim.Play(m_AnimList[EAnimState.SetIdle]);
            }
        }
    }
}
