/*
 * Plays a one-time override effect with level and BP numbers at a given position, then deactivates
 * itself when the animation ends. IsEnd tells callers when the effect has finished.
 */
using UnityEngine;

namespace Battle
{
    public class OverrideViewController : MonoBehaviour
    {
        enum EState
        {
            /// <summary>
            /// Wait is the default until the first SetWindow call; End is set after the animation
            /// finishes.
            /// </summary>
            Wait,
            Active,
            End,
        }
        private EState m_State;

        const string ObjPath_Lv = "UnitLevel";
        const string ObjPath_Bp = "UnitBP";

        General.SimpleNumberViewer m_Lv;
        General.SimpleNumberViewer m_BP;

        Animator m_Anim;
        static readonly int AnimHash = Animator.StringToHash("effect_override");

        /// <summary>
        /// Setup is lazy and runs from the first SetWindow call, so an object that starts inactive
        /// still works.
        /// </summary>
        private bool m_IsInit;

        void Init()
        {
            m_IsInit = true;

            m_Anim = transform.SafeGetComponent<Animator>();
            m_Lv = transform.FindChild(ObjPath_Lv).GetComponent<General.SimpleNumberViewer>();
            m_BP = transform.FindChild(ObjPath_Bp).GetComponent<General.SimpleNumberViewer>();
        }

        void Update()
        {
            // The check runs only while Active, so the object turns off once per SetWindow call.
            if (m_State == EState.Active && UnityEx.IsAnimationEnd(m_Anim))
            {
                gameObject.SetActive(false);
                m_State = EState.End;
            }
        }

        // ウィンドウの設定
        public void SetWindow(Vector3 pos, int lv, int bp)
        {
            if (m_IsInit == false) Init();

            gameObject.SetActive(true);
            gameObject.transform.position = pos;
            m_Lv.OnValueChange(lv);
            m_BP.OnValueChange(bp);
            // Plays layer 0 from normalized time 0, so a second call during the effect starts the
            // animation over.
            m_Anim.Play(AnimHash, 0, 0f);

            m_State = EState.Active;
        }

        /// <summary>
        /// Returns false until the first effect finishes and again from each new SetWindow call
        /// until that one ends.
        /// </summary>
        public bool IsEnd()
        {
            return (m_State == EState.End);
        }
    }
}
