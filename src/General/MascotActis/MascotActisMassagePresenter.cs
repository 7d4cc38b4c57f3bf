/*
 * Binds the mascot message window to the MascotActisManager on the same GameObject. The first
 * OPERABLE state starts the message timer, and each new message value is written into the Text. A
 * press and release on the window button becomes either a hide (an upward drag beyond
 * swipeDistance) or a message skip, both only while OPERABLE. A skip comes back through
 * OnNextMessage, where the timer is restarted so the next line shows at once and the interval
 * counts from that point.
 */
using System;
using DG.Tweening;
using General;
using General.MascotActis;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using UnityEngine.EventSystems;

namespace General.MascotActis
{
    public class MascotActisMassagePresenter : MonoBehaviour
    {
        // ---------------------------------- 
        // インスペクタ 
        // ---------------------------------- 
        [SerializeField] private Text messageText;
        [SerializeField] private Button windowButton;
        [SerializeField, Tooltip("表示切替までの間隔")] private float intervalTime = 5.0f; // メッセージ表示切替まで 
        [SerializeField] private GameObject window;
        [SerializeField, Tooltip("スワイプ検知距離")] private float swipeDistance;

        void Start()
        {
            // ---------------------------------- 
            // 初期化 
            // ---------------------------------- 
            window.SetActive(true);
            var dataManager = GetComponent<MascotActisManager>();

            // Take(1) limits this to the first OPERABLE; later ones are handled by the manager's
            // own state subscriber.
            SingletonMonoBehaviour<MascotActisStateManager>.Instance
                .StateChangeAsObservable()
                .Where(state => state == MascotActisStateManager.ACTIS_STATE.OPERABLE)
                .Take(1)
                .Subscribe(_ =>
                {
                    dataManager.Init(intervalTime);
                }).AddTo(this);

            // ---------------------------------- 
            // メッセージ変更検知 
            // ---------------------------------- 
            dataManager.message.Subscribe(message =>
            {
                var nextMessage = message;
                SetMessage(nextMessage);
            }).AddTo(this);

            // ---------------------------------- 
            // タッチ検知 
            // ---------------------------------- 
            windowButton.SwipeAsObservable()
                .Subscribe(distance =>
                 {
                     var currentState = SingletonMonoBehaviour<MascotActisStateManager>.Instance.GetState();
                     // Only the upward component is compared, so a downward or sideways drag of
                     // any length counts as a click.
                     if (distance.y > swipeDistance)
                     {
                         // スワイプ検知距離を超えたら消す 
                         if (currentState == MascotActisStateManager.ACTIS_STATE.OPERABLE)
                         {
                             SingletonMonoBehaviour<SEManager<MenuSEManager.CueId>>
                                .Instance.Play(MenuSEManager.CueId.kSelectCharacter);
                             // Cancels any running text animation before switching to HIDE, which
                             // stops the manager's timer.
                             TextAnimationManager.CancelEvent.OnNext(Unit.Default);
                             SingletonMonoBehaviour<MascotActisStateManager>
                                 .Instance.StateChange(MascotActisStateManager.ACTIS_STATE.HIDE);
                         }

                         Debug.Log("Swipe");
                     }
                     else
                     {
                         // メッセージウィンドウをタッチしたらメッセージを変更
                         if (currentState == MascotActisStateManager.ACTIS_STATE.OPERABLE)
                         {
                             // MESSAGESKIP makes the manager emit OnNextMessage and switch
                             // straight back to OPERABLE.
                             SingletonMonoBehaviour<MascotActisStateManager>
                                .Instance.StateChange(MascotActisStateManager.ACTIS_STATE.MESSAGESKIP);
                         }
                         Debug.Log("Click");
                     }
                 }).AddTo(this);

            dataManager.OnNextMessage.Subscribe(_ =>
                {
                    NextMessage(dataManager);
                }).AddTo(this);
        }

        private void SetMessage(string message)
        {
            if (message == null) return;

            // Clearing first means the assignment after it always differs from the current text,
            // even when the same string arrives again.
            messageText.text = string.Empty;
            messageText.text = message;
        }

        private void NextMessage(MascotActisManager dataManager)
        {
            // Stopping first makes Init start a new timer even with an unchanged interval, and
            // that timer fires at once, replacing the cleared text.
            dataManager.Stop();
            messageText.text = string.Empty;
            dataManager.Init(intervalTime);
        }
    }
}
