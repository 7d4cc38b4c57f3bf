/*
 * Shows a timed message dialog for a battle result, a data mismatch or a replay that cannot play.
 * Each Set method decides whether the dialog animates out and hides itself, and which callback
 * runs. Open then fills the texts, plays the open sound and enters Open. Update moves through
 * Open, Idle and, when hiding, Close, back to Wait, running the callback once along the way. IsEnd
 * is true whenever the state is Wait.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Battle
{
    public class DialogController : MonoBehaviour
    {
        private static readonly string AnimHash_Out = "Dialog_Out";
        private static readonly float ResultViewTime = 3.0f;
        private static readonly float ErrorViewTime = 5.0f;

        /// <summary>
        /// Indexed by casting a Result, so both arrays need an entry for every Result value passed
        /// to SetResult.
        /// </summary>
        private static readonly string[] TitleText = new string[]
        {
            "通信エラー",
            "通信エラー",
        };

        private static readonly string[] InfoText = new string[]
        {
            "通信が切断されました。\n試合を終了します。",
            "通信が切断されました。\n試合を終了します。",
        };

        private static readonly string ParameterErrorTitleText = "お知らせ";
        private static readonly string ParameterErrorInfoText = "データの不一致を検出しました。\nこの試合は無効試合となります。";

        private static readonly string ReplayErrorTitleText = "お知らせ";
        private static readonly string ReplayErrorInfoText = "再生できないリプレイです。";

        /// <summary>
        /// Wait is both the starting and the finished state, and Update does nothing in it.
        /// </summary>
        enum State { Wait, Open, Idle, Close }

        [SerializeField] private Text m_Title;
        [SerializeField] private Text m_Info;

        private State m_State = State.Wait;
        private Animator m_Anim;
        private float m_Time = 0.0f;
        /// <summary>
        /// When true the dialog plays its out animation and deactivates after the view time. When
        /// false it stays on screen and only the callback runs.
        /// </summary>
        private bool m_IsHide = false;
        private UnityAction m_CallBack = null;

        private void Awake()
        {
            m_Anim = GetComponent<Animator>();
        }

        public void SetResult(Result result)
        {
            // Result dialogs close themselves after three seconds and have no callback.
            m_IsHide = true;
            m_CallBack = null;
            Open(TitleText[(int)result], InfoText[(int)result], ResultViewTime);
        }

        public void SetParameterError()
        {
            m_IsHide = false;
            m_CallBack = null;
            Open(ParameterErrorTitleText, ParameterErrorInfoText, ErrorViewTime);
        }

        /// <summary>
        /// A replay error leaves the dialog visible after five seconds and then runs endCallBack.
        /// </summary>
        public void SetReplayError(UnityAction endCallBack)
        {
            m_IsHide = false;
            m_CallBack = endCallBack;
            Open(ReplayErrorTitleText, ReplayErrorInfoText, ErrorViewTime);
        }

        private void Open(string title, string info, float time)
        {
            gameObject.SetActive(true);
            m_Title.text = title;
            m_Info.text = info;
            m_Time = time;

            // A zero-time update applies the animator's state on the freshly activated object
            // before Update starts checking whether the animation has ended.
            m_Anim.Update(0);
            SingletonMonoBehaviour<SEManager<General.CommonSEManager.CueId>>.Instance.Play(General.CommonSEManager.CueId.kDialogOpen);
            m_State = State.Open;
        }

        public void Update()
        {
            switch (m_State)
            {
                case State.Open:
                    if (m_Anim.IsAnimationEnd(0))
                    {
                        m_State = State.Idle;
                    }
                    break;
                case State.Idle:
                    // The view time counts down by frame time. For example, 3.0 seconds at 60
                    // frames per second leaves Idle after about 180 frames.
                    m_Time -= Time.deltaTime;
                    if (m_Time <= 0.0f)
                    {
                        if (m_IsHide)
                        {
                            m_Anim.Play(AnimHash_Out);
                            m_State = State.Close;
                        }
                        else
                        {
                            Call();
                            // Without hiding, the object stays active in Wait, so IsEnd turns true
                            // while the text is still shown.
                            m_State = State.Wait;
                        }
                    }
                    break;
                case State.Close:
                    if (m_Anim.IsAnimationEnd(0))
                    {
                        Call();
                        gameObject.SetActive(false);
                        m_State = State.Wait;
                    }
                    break;
            }
        }

        public bool IsEnd()
        {
            return m_State == State.Wait;
        }

        /// <summary>
        /// The callback is cleared after the call, so it runs at most once per Open.
        /// </summary>
        private void Call()
        {
            if (m_CallBack != null)
            {
                m_CallBack.Invoke();
            }
            m_CallBack = null;
        }
    }
}
