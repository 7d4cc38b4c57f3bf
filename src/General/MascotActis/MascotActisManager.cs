/*
 * Picks mascot lines for the active scene and publishes them through the message property, either
 * on a repeating timer or as one fixed line. Awake subscribes to the shared state manager: HIDE
 * stops the timer, OPERABLE restarts it once Init has set a nonzero interval, and MESSAGESKIP
 * fires OnNextMessage and then sets the state back to OPERABLE. The random pick uses the data
 * manager's weight table to choose a priority, then makes a uniform draw among that priority's
 * lines, skipping the line shown last.
 */
using System;
using System.Linq;
using UnityEngine;
using UniRx;
using General.MascotActis;

namespace General.MascotActis
{
    public class MascotActisManager : MonoBehaviour
    {
        public ReactiveProperty<string> message = new ReactiveProperty<string>();

        /// <summary>
        /// Holds the running timer subscription; null means no timer, and Init relies on that to
        /// avoid starting a second one when called again with the same interval.
        /// </summary>
        private IDisposable timerTask;

        /// <summary>
        /// Stays zero until Init is first called, and the OPERABLE handler treats zero as not yet
        /// initialised and does nothing.
        /// </summary>
        private float intervalTime;

        private string lastMessage = string.Empty;

        private Subject<Unit> onNextMessage;

        /// <summary> 
        /// メッセージ送り検知用 
        /// </summary> 
        public IObservable<Unit> OnNextMessage
        {
            get { return onNextMessage.AsObservable(); }
        }

        void Awake()
        {
            onNextMessage = new Subject<Unit>();

            SingletonMonoBehaviour<MascotActisStateManager>.Instance
                .StateChangeAsObservable()
                .Subscribe(state =>
                {
                    switch (state)
                    {
                        case MascotActisStateManager.ACTIS_STATE.HIDE:
                            Stop();
                            break;
                        case MascotActisStateManager.ACTIS_STATE.OPERABLE:
                            if (intervalTime == 0f) break;

                            Init(intervalTime);
                            break;
                        case MascotActisStateManager.ACTIS_STATE.MESSAGESKIP:
                            onNextMessage.OnNext(Unit.Default);
                            // If a subscriber to OnNextMessage has already restarted the timer,
                            // the OPERABLE handler reached through this call runs Init with the
                            // same interval, which then returns early.
                            SingletonMonoBehaviour<MascotActisStateManager>.Instance.StateChange(MascotActisStateManager.ACTIS_STATE.OPERABLE);
                            break;
                        default:
                            break;
                    }
                }).AddTo(this);
        }

        /// <summary> 
        /// メッセージ変更タイマーの初期化 
        /// </summary> 
        /// <param name="intervalTime_"> 
        /// 表示切替までの時間 
        /// </param> 
        public void Init(float intervalTime_)
        {
            // A new interval always starts a fresh timer, while the same interval starts one only
            // when no timer is running.
            if (intervalTime != intervalTime_)
            {
                intervalTime = intervalTime_;
            }
            else
            {
                if (timerTask != null) return;
            }

            // The first tick comes immediately (due time 0) and then one comes every intervalTime
            // seconds, e.g. with 5 the ticks come at 0, 5 and 10 s.
            timerTask = Observable
                .Timer(TimeSpan.FromSeconds(0f),
                       TimeSpan.FromSeconds(intervalTime))
                .Subscribe(_ =>
                {
                    var nextMessage = GetText();
                    // When the draw repeats the current text, clearing first makes the
                    // ReactiveProperty emit, since it does not notify when a value equal to the
                    // current one is set.
                    if (message.Value == nextMessage) { message.Value = string.Empty; }
                    message.Value = nextMessage; // ScrollText用にメッセージ切替タイミングを空に 
                })
                .AddTo(this);
        }

        /// <summary> 
        /// メッセージ変更タイマーの初期化(メッセージ状態固定用) 
        /// </summary> 
        /// <param name="messageID"></param> 
        public void InitWithOutTimer(int messageID)
        {
            message.Value = GetText(messageID);
        }

        /// <summary> 
        /// メッセージ変更タイマーの停止 
        /// </summary> 
        public void Stop()
        {
            if (timerTask != null)
            {
                timerTask.Dispose();
                timerTask = null;
            }
        }

        /// <summary> 
        /// マスターから抽選でメッセージを取得 
        /// </summary> 
        /// <returns></returns> 
        public string GetText()
        {
            var texts = MascotActisDataManager.Instance.GetTexts(CurrentSceneManager.Instance.ActiveScene);

            // 抽選を行う 
            // 抽選された数値に該当するプライオリティのセリフを全て取得する 
            var weightTable = MascotActisDataManager.Instance.GetWeightTable(texts);
            // ElementAtOrDefault yields the element type's default when the returned index is out
            // of range.
            var priority = weightTable.ElementAtOrDefault(RandomExtention.GetRamdomIndex(weightTable));
            // Excluding lastMessage keeps the same line from showing twice in a row; if the chosen
            // priority holds only that line, the list is empty.
            var priorityMatch = texts.Where(t => t.Priority == priority && t.Message != lastMessage).ToList();

            if (priorityMatch.Count == 0) { return lastMessage; } // 該当するセリフがないときは前回のメッセージを返す 

            // 該当したセリフリストから更に抽選でセリフを取得 
            var extraction = UnityEngine.Random.Range(0, priorityMatch.Count);
            var result = priorityMatch[extraction].Message;
            lastMessage = result;
            Debug.Log($"priority : {priority}, select at : {extraction.ToString() + "/" + (priorityMatch.Count - 1).ToString()}, result : {result}");
            return result;
        }

        /// <summary>
        /// Looks up a fixed line by ID among the active scene's texts and leaves lastMessage
        /// unchanged.
        /// </summary>
        public string GetText(int messageID)
        {
            var texts = MascotActisDataManager.Instance.GetTexts(CurrentSceneManager.Instance.ActiveScene);

            var fixedMessage = texts.Find(t => t.MessageID == messageID);

            return fixedMessage.Message;
        }
    }
}
