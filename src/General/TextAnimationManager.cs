/*
 * Extension methods that type a message into a UI Text one character per interval, signalling the
 * end through a static subject. Each call replaces that subject, so a caller has to read
 * OnComplete or CancelEvent after starting playback to get the subject for that run.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace General
{
    public static class TextAnimationManager
    {
        //UIComponent textComponentにメッセージを表示する
        private static Subject<Unit> onComplete = new Subject<Unit>();

        /// <summary>
        /// Wraps whichever subject is current when read; reading it before Play gives the previous
        /// run's subject.
        /// </summary>
        public static IObservable<Unit> OnComplete
        {
            get
            {
                return onComplete.AsObservable();
            }
        }

        /// <summary>
        /// スキップ処理もままある感じでOK結構なテクスチャ展開時は展開時に
        /// ポーリング時に例外が出まくるらしいから0.02f以上でやってあげると言いと思う
        /// </summary>
        /// <param name="textComponent"></param>
        /// <param name="message"></param>
        /// <param name="speed"></param>
        /// <returns></returns>
        public static IDisposable Play(this Text textComponent, string message, float speed)
        {
            var completeSubject = onComplete = new Subject<Unit>(); //GCはしないな。クローズかDetachしていないので、購読側は致命的には走らないかぁ
            // speed is seconds per character. Ticks become lengths 1, 2, ... and TakeWhile stops
            // before the full length; the completion handler then writes the whole message, so
            // "abc" shows "a", "ab", then "abc". A mouse release, which also plays the touch
            // sound, ends the stream early and jumps to the full text the same way. An empty
            // message completes at once. Disposing the returned handle early skips the completion
            // handler.
            return Observable.Interval(TimeSpan.FromSeconds(speed)) //インターバルを発行するので定期的に流れる
                .TakeUntil(textComponent.gameObject.UpdateAsObservable().Where(_ => Input.GetMouseButtonUp(0)).Select(_ =>  SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(CommonSEManager.CueId.kTouch)).Take(1))
                .Take(message.Length)
                .Select(_ => 1) //入力をＦ長さに置き換え
                .Scan((acc, currentLength) => acc + currentLength)
                .TakeWhile(length => length < message.Length)
                .Subscribe(
                                length => textComponent.text = message.Substring(0, length),
                                () => { textComponent.text = message;completeSubject.OnCompleted(); }
                 )

                 .AddTo(textComponent.gameObject);//ゲームオブジェクトに紐付けてDetachは不要とする
        }

        //キャンセル通知
        private static Subject<Unit> cancelEvent = new Subject<Unit>();

        /// <summary>
        /// Returns the subject of the latest PlayWithOutSkip run; pushing a value into it ends that
        /// run early with the full text, and it is completed when the run ends.
        /// </summary>
        public static Subject<Unit> CancelEvent
        {
            get
            {
                return cancelEvent;
            }
        }


        public static IDisposable PlayWithOutSkip(this Text textComponent, string message, float speed)
        {
            var cancelSubject = cancelEvent = new Subject<Unit>(); //GCはしないな。クローズかDetachしていないので、購読側は致命的には走らないかぁ
            return Observable.Interval(TimeSpan.FromSeconds(speed)) //インターバルを発行するので定期的に流れる
                .TakeUntil(cancelEvent.AsObservable().Select(_ => SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(CommonSEManager.CueId.kTouch)).Take(1))
                .Take(message.Length)
                .Select(_ => 1) //入力をＦ長さに置き換え
                .Scan((acc, currentLength) => acc + currentLength)
                .TakeWhile(length => length < message.Length)
                .Subscribe(
                                length => textComponent.text = message.Substring(0, length),
                                () => { textComponent.text = message;cancelSubject.OnCompleted(); }
                 )

                 .AddTo(textComponent.gameObject);//ゲームオブジェクトに紐付けてDetachは不要とする
        }
    }
}
