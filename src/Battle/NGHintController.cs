/*
 * Shows a short warning text for a refused battle action and runs it through an in, hold and out
 * animation sequence. Set chooses the text, activates the object and starts the In animation.
 * Update then moves to the next state each time the current animation ends and hides the object
 * after Out. A mouse click in any visible state hides it at once. Setup is lazy and runs from the
 * first Set, so it also works on an object that starts inactive and has not run Awake yet.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
    public class NGHintController : MonoBehaviour
    {
        #region <列挙型>
        /// <summary>
        /// NG通知の種類
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// NGText is indexed by (int)Type, so the members must stay in the same order as the
            /// strings.
            /// </summary>
            Field_EvolveCardToDrop,      // 進化するカードが破棄領域にあります
            Field_MaxUnit,               // 出せるユニットは５体までです
            Field_CPShortage,            // ＣＰが不足しています
            Field_NotConditionJoker,     // 使用条件を満たしていません
            Field_WrongEvolveElement,    // 同属性のユニットに重ねてください
            Field_TriggerInterceptDrop,  // トリガーゾーンにセットしてください
            Attack_FirstTurnFirstRound,  // 先攻の第１ターンはアタックできません
            Attack_NotAttackEffect,      // 「攻撃禁止」が付与されています
            Attack_SummonsBuzz,          // 出たターンはアタックできません
            Attack_NotActive,            // 行動権がありません
            TriggerZone_JokerDrop,       // ジョーカーはセットできません
            TriggerZone_MaxCard,         // セットできるカードは４枚までです

            // ↓ 必ず一番最後に記述する
            Num     // 種類の総数
        }

        /// <summary>
        /// 表示状態
        /// </summary>
        enum State
        {
            Wait,
            In,      // 1:イン演出
            Idle,    // 2:キープ状態
            Out,     // 3:アウト演出
        }
        #endregion

        #region <変数宣言>
        /// <summary>
        /// Each string matches the Type member at the same position; Type.Num has no entry.
        /// </summary>
        private static readonly string[] NGText = 
        {  
            "進化するカードが破棄領域にあります",
            "出せるユニットは５体までです",
            "ＣＰが不足しています",
            "使用条件を満たしていません",
            "同属性のユニットに重ねてください",
            "トリガーゾーンにセットしてください",
            "先攻の第１ターンはアタックできません",
            "「攻撃禁止」が付与されています",
            "出たターンはアタックできません",
            "行動権がありません",
            "ジョーカーはセットできません",
            "セットできるカードは４枚までです",
        };

        /// <summary> 現在のNG通知の状態 </summary>
        private State m_State;

        /// <summary> NG通知を表示するUIText </summary>
        private Text m_Text;

        /// <summary> NG通知のアニメーターのキャッシュ </summary>
        private Animator m_Anim;

        /// <summary>
        /// Set checks this flag, so setup runs only once.
        /// </summary>
        private bool m_IsInit;
        #endregion

        #region <定数宣言>
        /// <summary>
        /// Path below this object to the child that holds the warning Text.
        /// </summary>
        private static readonly string ObjPath_Text = "textline/Text";

        private static readonly int AnimHash_In   = Animator.StringToHash("In");
        private static readonly int AnimHash_Idle = Animator.StringToHash("Idle");
        private static readonly int AnimHash_Out  = Animator.StringToHash("Out");
        #endregion

        #region  <メソッド>
        /// <summary>
        /// Runs only while the object is active, because Hide deactivates it and Update stops.
        /// </summary>
        void Update()
        {
            switch (m_State)
            {
                case State.In:
                case State.Idle:
                case State.Out:
                    // A click in the In, Idle or Out state skips the remaining animations and
                    // returns before the animation-end check.
                    if (Input.GetMouseButtonDown(0))
                    {
                        Hide();
                        return;
                    }
                    break;
            }
            
            // Each finished animation moves one step: In, then Idle, then Out, then hidden.
            if (m_State != State.Wait && UnityEx.IsAnimationEnd(m_Anim))
            {
                switch (m_State)
                {
                    case State.In:
                        StateChange(State.Idle);
                        break;

                    case State.Idle:
                        StateChange(State.Out);
                        break;

                    case State.Out:
                        // Hide leaves m_State as Out, and the next Set resets it to In.
                        Hide();
                        break;
                }
            }
        }

        /// <summary>
        /// Caches the text and the animator and starts in Wait, so Update does nothing until Set
        /// runs.
        /// </summary>
        private void Init()
        {
            m_Text = transform.FindChild(ObjPath_Text).SafeGetComponent<Text>();
            m_Anim = transform.SafeGetComponent<Animator>();

            m_State = State.Wait;

            m_IsInit = true;
        }

        /// <summary>
        /// Passing Type.Num or any value outside the list throws, because NGText has no entry for
        /// it.
        /// </summary>
        public void Set(Type type)
        {
            if (m_IsInit == false) Init();
            
            // テキストの変更
            m_Text.text = NGText[(int)type];
            
            // オブジェクトをActiveにする
            gameObject.SetActive(true);

            // Calling Set while a warning is shown replaces the text and restarts the In
            // animation.
            StateChange(State.In);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Entering Wait plays no animation and only records the state.
        /// </summary>
        void StateChange(State state)
        {
            switch (state)
            {
                case State.Wait :
                    break;

                case State.In   :
                    m_Anim.Play(AnimHash_In);
                    break;

                case State.Idle :
                    m_Anim.Play(AnimHash_Idle);
                    break;

                case State.Out  :
                    m_Anim.Play(AnimHash_Out);
                    break;
            }

            m_State = state;
        }
        #endregion
    }
}
