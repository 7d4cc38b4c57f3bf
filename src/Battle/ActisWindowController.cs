/*
 * A singleton window that types out a fixed message for a battle moment. Play finds the Timing in
 * TimingText, shows the window with the In animation and starts TextWriter. TextWriter plays the
 * entry's SE, appends one character every Delay seconds, holds for 0.5 seconds, then calls
 * OnTextWriterEnd, which hides the window and then invokes the callback. m_Cor is the shared
 * handle: a new Play stops the running writer, and IsPlay reports whether a writer is set.
 * SetIsNotPlay suppresses the window and calls the callback at once.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Text;
using UnityEngine.UI;

namespace Battle
{
    /// <summary>
    /// Actisの情報を表示する演出
    /// </summary>

    public class ActisWindowController : SingletonMonoBehaviour<ActisWindowController>
    {

        /// <summary>
        /// These values index AnimName, so In and Out must stay 0 and 1.
        /// </summary>
        private enum Anim
        {
            In = 0,
            Out,
            Num,
        }

        //タイミング毎の再生テキストはTimingTextに記述。
        public enum Timing
        {
            // 戦闘開始
            BattleEntry,
            // ターン開始
            TurnStart,
            // ターンエンド強制
            LimitOver,
            // ターン終了
            TurnEnd,
            // オートアタック
            AutoAttack,
            // 自分のライフが5割以下になった時 
            SelfLife5,
            // 自分のライフが3割以下になった時 
            SelfLife3,
            // 自分のライフが1以下になった時 
            SelfLife1  ,
            // 相手のライフが5割以下になった時
            TargetLife5,
            // 目標のライフが3割以下になった時
            TargetLife3,
            // 目標のライフが1以下になった時
            TargetLife1,
            // KO勝利
            KO_Win,
            // KO敗北
            KO_Lose,
            // クロックレベル上昇
            ClockUp,
            // クロックレベル低下
            ClockDown,
            // オーバークロック
            OverClock,
            // オーバークロックしてユニットを召喚
            OverClockSummons,
            // レベル3オーバーライド
            OverrideLv3,
            // レベル2オーバーライド
            OverrideLv2,
            /// <summary>
            /// Num only counts the timings and has no entry in TimingText.
            /// </summary>
            Num,
        }

        [System.Serializable]
        private class KeyAndValue
        {
            public Timing Key;
            public BattleSEManager.CueId Se;
            [Multiline(2)] public string Value;

            public KeyAndValue(Timing key, BattleSEManager.CueId se, string value)
            {
                Key = key;
                Se = se;
                Value = value;
            }
        }
        /// <summary>
        /// メッセージ送り間隔
        /// </summary>
        [SerializeField]
        [Tooltip("文字表示間隔(秒)")]
        float Delay = 0.03f;

        //テキストのパス
        private static readonly string ObjPath_Text = "text_actis";

        /// <summary>
        /// The order must match Anim: In at 0, Out at 1.
        /// </summary>
        private string[] AnimName = new string[] {
                                    "ActisWindow_In",
                                    "ActisWindow_Out"
                                };

        private Animator m_Anim;
        private Text m_Text;

        /// <summary>
        /// 再生したいタイミングでこの内容の文章が流れます
        /// </summary>
        private List<KeyAndValue> TimingText = new List<KeyAndValue>()
    {
        new KeyAndValue(Timing.BattleEntry, BattleSEManager.CueId.kActisBoot, "ＡＣＴＩＳ起動。\nバトルシーケンスを開始します。"),
        new KeyAndValue(Timing.TurnStart, BattleSEManager.CueId.kActisSelfTurn, "こちらのターンです。"),
        new KeyAndValue(Timing.LimitOver, BattleSEManager.CueId.kActisTimeOver, "リミットオーバー。\nターンを終了します。"),
        new KeyAndValue(Timing.TurnEnd, BattleSEManager.CueId.kActisTurnEnd, "ターンを終了します。"),
        new KeyAndValue(Timing.AutoAttack, BattleSEManager.CueId.kActisAutoAttack, "オートアタックを開始します。"),
        new KeyAndValue(Timing.SelfLife5, BattleSEManager.CueId.kActisSelfDamage1, "損傷軽微。"),
        new KeyAndValue(Timing.SelfLife3, BattleSEManager.CueId.kActisSelfDamage2, "損傷率増加。"),
        new KeyAndValue(Timing.SelfLife1, BattleSEManager.CueId.kActisSelfDamage3, "損傷危険域です。"),
        new KeyAndValue(Timing.TargetLife5, BattleSEManager.CueId.kActisOpponentDamage1, "目標への一定ダメージを確認。"),
        new KeyAndValue(Timing.TargetLife3, BattleSEManager.CueId.kActisOpponentDamage2, "目標ライフ低下。"),
        new KeyAndValue(Timing.TargetLife1, BattleSEManager.CueId.kActisOpponentDamage3, "目標ライフ、残りわずか。"),
        new KeyAndValue(Timing.KO_Win, BattleSEManager.CueId.kActisWin, "目標撃破。\n作戦本部に帰還します。"),
        new KeyAndValue(Timing.KO_Lose, BattleSEManager.CueId.kActisLose, "ダメージ限界。\n作戦を中止します。"),
        new KeyAndValue(Timing.ClockUp, BattleSEManager.CueId.kActisClockUp, "クロックレベル上昇。"),
        new KeyAndValue(Timing.ClockDown, BattleSEManager.CueId.kActisClockDown, "クロックレベル低下。"),
        new KeyAndValue(Timing.OverClock, BattleSEManager.CueId.kActisOverClockBattle, "オーバークロックに移行。\n行動権復活します。"),
        new KeyAndValue(Timing.OverClockSummons, BattleSEManager.CueId.kActisOverClockUnitPlay, "LV3起動。\nオーバークロックします。"),
        new KeyAndValue(Timing.OverrideLv3, BattleSEManager.CueId.kActisOverrideLv3, "オーバーライド、スタンバイ。"),
        new KeyAndValue(Timing.OverrideLv2, BattleSEManager.CueId.kActisOverrideLv2, "オーバーライド。\nクロックアップします。")
    };

        /// <summary>
        /// true : 再生しない
        /// </summary>
        /// <param name="value"></param>
        public void SetIsNotPlay(bool value)
        {
            // Checked at the start of each Play; a message already being typed is not stopped.
            m_IsNotPlay = value;
        }

        public bool IsNotPlay
        {
            get { return m_IsNotPlay; }
        }

        private UnityAction OnCallBack;
        private bool m_IsNotPlay = false;

        protected override void Init()
        {
            OnCallBack = null;
            // References are cached here, and Play also links lazily when m_Anim is still null.
            Link();

            if (SingletonMonoBehaviour<ActisWindowController>.Instance)
            {
            }

            //最初はUIを非表示
            gameObject.SetActive(false);
        }

        private void Link()
        {
            m_Anim = transform.SafeGetComponent<Animator>();
            m_Text = transform.FindChild(ObjPath_Text).GetComponent<Text>();
        }

        //テキストを表示するコルーチンに指定したKeyのvalueを渡し、同時に流すSEを渡す処理
        public void Play(Timing t)
        {
            Play(t, null);
        }

        public void Play(Timing t, UnityAction callBack)
        {
            if (m_IsNotPlay == true)
            {
                // When suppressed, the callback runs synchronously, so a caller waiting on it
                // continues without any display.
                if(callBack != null)
                    callBack();
                return;
            }

            if(m_Anim == null)
                Link();

            // Only one callback is kept. A new Play replaces the previous one, and if that writer
            // was stopped below, its callback is never invoked.
            OnCallBack = callBack;

            gameObject.SetActive(true);
            // The latest message wins, and typing restarts from an empty text.
            if(m_Cor != null)
                StopCoroutine(m_Cor);

            m_Anim.Play(AnimName[(int)Anim.In]);

            KeyAndValue key = null;
            int size = TimingText.Count;
            // This is a linear search for the first matching entry. For example, Timing.TurnEnd
            // selects the kActisTurnEnd cue and its message.
            for (int num = 0; num < size; num++)
            {
                if (TimingText[num].Key == t)
                {
                    key = TimingText[num];
                    break;
                }
            }

            // A timing without an entry, such as Num, is logged, and no TextWriter starts.
            if (key == null)
            {
                Debug.Log("テキストが登録されていない:" + t);
                return;
            }

            //キーが見つかったので、そのキーの情報を渡す
            m_Cor = StartCoroutine(TextWriter(key));
        }

        //コルーチンが再生されていればtrue
        public bool IsPlay()
        {
            // m_Cor is cleared only by Hide, which OnTextWriterEnd calls after the hold period.
            return m_Cor != null;
        }

        //再生を止めて、強制的に非表示
        public void Hide()
        {
            //Outアニメーションを再生
            m_Anim.Play(AnimName[(int)Anim.Out]);
            // Hide plays the Out animation, stops a running TextWriter and clears the handle.
            if(m_Cor != null)
                StopCoroutine(m_Cor);
            m_Cor = null;
        }

        //テキストが流れ終えた時の関数
        private void OnTextWriterEnd()
        {

            // Hide runs before the callback so that a Play started from inside the callback is not
            // stopped again by Hide.
            Hide();
            if (OnCallBack != null)
            {
                OnCallBack();
            }
        }

        private Coroutine m_Cor = null;
        private IEnumerator TextWriter(KeyAndValue keyValue)
        {
            int len = 0;
            string _text = keyValue.Value;

            StringBuilder sb = new StringBuilder();
            // Clears the text of the previous message before typing starts.
            sb.Append(string.Empty);
            m_Text.text = sb.ToString();

            //Seを流す
            BattleSEManager.Instance.Play(keyValue.Se);

            //1フレーム後に開始
            yield return null;

            // Each pass appends one UTF-16 char. A 10-char message at the default 0.03 s takes
            // about 0.3 s, then holds for 0.5 s.
            while (len < _text.Length)
            {
                sb.Append(_text.Substring(len, 1));
                m_Text.text = sb.ToString();
                len++;
                yield return new WaitForSeconds(Delay);
            }

            //0.5秒表示し続ける
            yield return new WaitForSeconds(0.5f);

            OnTextWriterEnd();
        }

    }
}
