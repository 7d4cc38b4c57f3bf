/*
 * Shows one room message that fades in, stays for a while, fades out and then destroys its own
 * GameObject. The caller's callback runs just before that destroy. One call to Initialize gives
 * 0.5 s of fade-in, a 2 s hold and 0.5 s of fade-out, so about 3 s in total.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;
using General;

namespace RoomBattle
{
    [RequireComponent(typeof(CanvasGroup))]
    public class RoomMessageObject : MonoBehaviour
    {
        [SerializeField] Text m_TxtMessage = null;
        [SerializeField] CanvasGroup m_CanvasGroup = null;

        // 時間経過するとメッセージが消える
        public void Initialize(string message, bool isNeedSE = true, Action callback = null)
        {
            if(isNeedSE)
                SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(CommonSEManager.CueId.kDialogOpen, null);
            m_TxtMessage.text = message;
            // default for float is 0, so the message starts fully transparent before fading in.
            m_CanvasGroup.alpha = default;

            // Chain: fade to 1, then start a 2 s timer, then fade to 0, then call back and
            // destroy.
            Fade(endValue: 1f,
                callback: () =>
                    Observable.Timer(TimeSpan.FromSeconds(2f))
                        .Subscribe(_ => Fade(endValue: 0f,
                            callback: () =>
                            {
                                // The callback runs before Destroy, while the message object still
                                // exists.
                                callback?.Invoke();
                                if (this.gameObject != null)
                                    Destroy(this.gameObject);
                            }
                            ))
                        .AddTo(this)
            );
        }

        void Fade(float endValue, Action callback)
        {
            // アニメーションを実行する
            m_CanvasGroup.DOFade(endValue: endValue, duration: 0.5f)
                .OnComplete(() => callback?.Invoke());
        }
    }
}
