/*
 * Drives the turn-end timer panel and button. Init caches the children and registers
 * remaining-second thresholds: 30, 20 and 10 with a voice line, and 9 down to 1 with alert cues
 * only. Each frame, Update compares the previous and current whole seconds to fire each
 * threshold's SE once as it is crossed, and starts the hurry-up animation when time drops below
 * 10. Start, Stop and Resume record the wanted state in m_TimerState and pass it to TimeController
 * unless m_TimerLock is set. DebugTimerLock toggles that lock and restores the timer from the
 * recorded state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Battle
{
    /// <summary>
    /// メインシーンのターンエンドボタンのマネージャ
    /// </summary>
    internal class UITurnEndChecker : SingletonMonoBehaviour<UITurnEndChecker>
    {
        // ターン終了ボタンの停止状態
        private enum TimerState
        {
            /// <summary>
            /// Records the state the timer was last told to be in, even while the lock keeps the
            /// TimeController from following it.
            /// </summary>
            Play,
            Stop
        }

        // ターン終了ボタンの状態
        private TimerState m_TimerState = TimerState.Stop;



        /// <summary>
        /// A read-only threshold entry: when remaining time falls below Time, Cue plays, and so
        /// does the voice line if IsVoicePlay is set.
        /// </summary>
        private class KeyValue
        {
            //残り時間
            private int m_Time;

            //再生するSE
            private BattleSEManager.CueId m_Cue;

            //再生する音声
            private bool m_IsVoicePlay;

            public KeyValue(int time, BattleSEManager.CueId cue, bool isVoice)
            {
                m_Time = time;
                m_Cue = cue;
                m_IsVoicePlay = isVoice;
            }

            public int Time
            {
                get { return m_Time; }
            }
            public BattleSEManager.CueId Cue
            {
                get { return m_Cue; }
            }
            public bool IsVoicePlay
            {
                get { return m_IsVoicePlay; }
            }
        }

        //ベース画像
        private Image m_BaseSprite;

        //画像のアニメーション
        private Animator m_BaseAnim;

        //画像のパス
        private static readonly string ObjPath_Base = "Base";

        //タイマーオブジェクトのパス
        private static readonly string ObjPath_Timer = "Timer";

        //ターンボタンのパス
        private static readonly string ObjPath_Button = "TurnEndButton";

        //急げアニメハッシュ
        private static readonly int AnimHash_HurryUp = Animator.StringToHash("Timer_HurryUp");

        //急げと表示する時間
        public static readonly int HurryUpTime = 10;

        //先行と後攻
        private static readonly string[] TurnSpriteName = {
        "timer_first",
        "timer_second"
    };

        //ターンエンドボタンのタイマー
        private TimeController m_Timer;
        public TimeController Timer
        {
            get { return m_Timer; }
        }

        //ターン終了ボタン
        private Button m_Button;

        //前回の残り時間
        private int m_PrevTime;

        //オーバークロック決着時にターン終了ボタンが一瞬止まるのを防ぐためのロック。
        private bool m_TimerLock = false;
        public bool TimerLock
        {
            get { return m_TimerLock; }
        }

        //特定時間になったらSE再生用
        private List<KeyValue> m_TimeSE = new List<KeyValue>();

        //初期化
        protected override void Init()
        {
            //画像のベース
            m_BaseSprite = transform.FindChild(ObjPath_Base).GetComponent<Image>();

            //アニメのベース
            m_BaseAnim = GetComponent<Animator>();

            //ターンボタンのタイマー情報を設定
            m_Timer = transform.FindChild(ObjPath_Timer).GetComponent<TimeController>();

            //ターン終了ボタン情報を設定
            m_Button = transform.FindChild(ObjPath_Button).GetComponent<Button>();

            //前回の秒数
            m_PrevTime = -1;

            m_TimerLock = false;

            m_TimerState = TimerState.Stop;

            //SEを再生する時間とcueID登録
            m_TimeSE.Add(new KeyValue(30, BattleSEManager.CueId.kTimeInterval, true));
            m_TimeSE.Add(new KeyValue(20, BattleSEManager.CueId.kTimeInterval, true));
            m_TimeSE.Add(new KeyValue(10, BattleSEManager.CueId.kTimeWarning, true));
            m_TimeSE.Add(new KeyValue(9, BattleSEManager.CueId.kTimeAlert, false));
            m_TimeSE.Add(new KeyValue(8, BattleSEManager.CueId.kTimeAlert, false));
            m_TimeSE.Add(new KeyValue(7, BattleSEManager.CueId.kTimeAlert, false));
            m_TimeSE.Add(new KeyValue(6, BattleSEManager.CueId.kTimeAlert, false));
            m_TimeSE.Add(new KeyValue(5, BattleSEManager.CueId.kTimeAlert, false));
            m_TimeSE.Add(new KeyValue(4, BattleSEManager.CueId.kTimeAlert, false));
            m_TimeSE.Add(new KeyValue(3, BattleSEManager.CueId.kTimeAlert, false));
            m_TimeSE.Add(new KeyValue(2, BattleSEManager.CueId.kTimeAlert, false));
            m_TimeSE.Add(new KeyValue(1, BattleSEManager.CueId.kTimeAlert, false));
        }

        void Update()
        {
            int size = m_TimeSE.Count;
            int time = this.RemainingSecond;
            // This finds the largest threshold at or below the previous second and fires it only
            // if the current second is below it; the break allows one cue per frame. For example,
            // prev 10 and now 9 hits the 10 entry and plays kTimeWarning plus the voice. Prev 9
            // and now 9 does nothing. A jump from 31 to 15 fires only the 30 entry.
            for (int num = 0; num < size; num++)
            {
                if (m_PrevTime >= m_TimeSE[num].Time)
                {
                    if (time < m_TimeSE[num].Time)
                    {
                        //登録された時間を下回ったらSE再生。
                        BattleSEManager.Instance.Play(m_TimeSE[num].Cue);
                        if (m_TimeSE[num].IsVoicePlay)
                        {
                            //音声が設定されていたら再生
                            SingletonMonoBehaviour<BattleContext>.Instance.NowTurnPlayer.PlayVoice(CharaVoiceManager.CueId.kTimeElapsed);
                        }
                    }
                    break;
                }
            }

            //急げ時間になったらアニメーションする
            if (m_PrevTime >= HurryUpTime && time < HurryUpTime)
            {
                m_BaseAnim.Play(AnimHash_HurryUp);
            }

            //秒数を保存
            m_PrevTime = this.RemainingSecond;
        }

        /// <summary>
        /// タイマー開始
        /// </summary>
        public void OnTimerStart()
        {
            // The state is recorded before the lock check, so DebugTimerLock can resume the timer
            // later if it was meant to be running.
            m_TimerState = TimerState.Play;

            if (m_TimerLock == true)
            {
                return;
            }

            m_Timer.OnStart();
        }


        /// <summary>
        /// タイマー停止
        /// </summary>
        public void OnTimerStop()
        {
            m_TimerState = TimerState.Stop;

            if (m_TimerLock == true)
            {
                return;
            }

            m_Timer.OnStop();
        }

        /// <summary>
        /// タイマー再開
        /// </summary>
        public void OnTimerResume()
        {
            m_TimerState = TimerState.Play;

            if (m_TimerLock == true)
            {
                return;
            }

            m_Timer.OnResume();
        }

        /// <summary>
        /// タイムリセット
        /// </summary>
        public void OnTimerReset()
        {
            // Unlike Start, Stop and Resume, this ignores m_TimerLock and sets a limit of 60
            // before resetting.
            m_Timer.SetLimitTime(60);
            m_Timer.OnReset();
        }

        /// <summary>
        /// 時間制限に達したか
        /// </summary>
        /// <returns>結果</returns>
        public bool IsTimeLimit()
        {
            return (m_Timer.IsEnd());
        }

        /// <summary>
        /// 残り時間を秒単位で取得
        /// </summary>
        /// <value>残り時間(秒)</value>
        public int RemainingSecond
        {
            // The cast truncates, so 9.99 remaining reads as 9, and the 10 threshold fires as soon
            // as time falls below 10.0.
            get { return (int)m_Timer.RemainingSecond; }
        }

        /// <summary>
        /// 残り時間を100分の１秒単位で取得
        /// </summary>
        /// <value>残り時間(100分の１秒)</value>
        public int RemainingCentiSecond
        {
            // For example, 9.876 remaining becomes 987.
            get { return (int)(m_Timer.RemainingSecond * 100.0f); }
        }

        // デバックタイマーロック
        public void DebugTimerLock(bool isLock)
        {
            m_TimerLock = isLock;

            if (m_Timer != null)
            {
                // Locking stops the timer at once. Unlocking resumes it only if the last requested
                // state was Play.
                if (m_TimerLock)
                {
                    m_Timer.OnStop();
                }
                else
                {
                    if (m_TimerState == TimerState.Play)
                    {
                        m_Timer.OnResume();
                    }
                }
            }
        }

        // ターン終了ボタン表示切替
        public void SetButtonActive(bool value)
        {
            if (m_Button != null)
            {
                // The button is shown only when both value and the TurnEndButton flag of
                // FunctionLockController are true.
                m_Button.gameObject.SetActive(value && SingletonMonoBehaviour<FunctionLockController>.Instance.TurnEndButton);
            }
        }

        // ターン終了ボタンの活性非活性状態切替
        private void SetButtonDisable(bool value)
        {
            // Assigns only when the value differs from the current one.
            if (m_Button.interactable != value)
            {
                m_Button.interactable = value;
            }
        }

        // ボタンの判定を切り替え
        public void SetButtonRaycast(bool value)
        {
            // An inactive button is left untouched, so hidden buttons keep their previous
            // interactable and raycast state.
            if (m_Button.gameObject.activeSelf == true)
            {
                SetButtonDisable(value);

                m_Button.GetComponent<RaycastTarget>().raycastTarget = value;
            }
        }

        // タイムベース画像カラー切り替え
        public void SetBaseColor(Turn turn)
        {
            // The enum value is cast to an index into TurnSpriteName. Playing Timer_Idle
            // afterwards replaces a running hurry-up animation.
            m_BaseSprite.sprite = SingletonMonoBehaviour<AtlasSpritesManager>.Instance.GetSprite(AtlasSpritesManager.AtlasType.Battle_00, TurnSpriteName[(int)turn]);
            m_BaseAnim.Play("Timer_Idle");
        }
    }
}
