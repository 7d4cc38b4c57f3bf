/*
 * Shows or hides a card's info panel by fading its CanvasGroup, and waits while the card pool is
 * scrolling before filling it. Initialize records the resize type. During a scroll it hides the
 * panel and waits for the scroll to stop before filling the panel and fading it in. Otherwise it
 * fills the panel at once and sets the alpha directly. Only the NORMAL type shows the panel; every
 * other type keeps it at alpha 0.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using General;
using System.Linq;
using UniRx;
using System;

namespace DeckEdit
{
    /// <summary>
    /// デッキ編集 カード情報まわり（ドラッグ、通常 のそれぞれの情報の Prefabs の挙動）
    /// </summary>
    public class DeckCardInfosController : MonoBehaviour
    {
        [SerializeField]
        DeckCardInfosItem m_CardInfos = null;
        /// <summary>
        /// Taken from m_CardInfos in Awake, so that object needs a CanvasGroup before Initialize
        /// runs.
        /// </summary>
        CanvasGroup InfosNormal { get; set; }
        IDisposable Disposable { get; set; }
        DeckCardResizeInfo.TYPE ResizeType { get; set; }

        void Awake()
        {
            InfosNormal = m_CardInfos.GetComponent<CanvasGroup>();
            ResizeType = DeckCardResizeInfo.TYPE.NORMAL;
        }

        /// <summary>
        /// 初期化リクエストだけが記されており、カードスクロール中ならスクロールが終了した段階で初期化を行う
        /// </summary>
        /// <param name="cardIdArt"></param>
        /// <param name="resizeType"></param>
        public void Initialize(int cardIdArt, DeckCardResizeInfo.TYPE resizeType)
        {
            // The deferred callback reads this property rather than the argument, so it uses the
            // type current when the scroll stops.
            ResizeType = resizeType;

            if (SingletonMonoBehaviour<CardPoolController>.Instance.IsPlayingScroll)
            {
                InfosNormal.alpha = 0.0f;
                // Only the newest request waits: an older pending subscription is dropped, so a
                // stale card id is never applied.
                if (Disposable != null) Disposable.Dispose();
                // Where filters out the true values seen while scrolling, so the body runs on the
                // first check after the scroll stops and then disposes its own subscription.
                Disposable = this
                    .ObserveEveryValueChanged(_ => SingletonMonoBehaviour<CardPoolController>.Instance.IsPlayingScroll)
                    .Where(isPlayingScroll => !isPlayingScroll)
                    .Subscribe(_ =>
                    {
                        _Initialize(cardIdArt);
                        _Resize(ResizeType, m_CardInfoFadeTime);
                        Disposable.Dispose();
                        Disposable = null;
                    })
                    .AddTo(this);
            }
            else
            {
                _Initialize(cardIdArt);
                // Without a scroll the alpha is set directly, so a NORMAL panel ends fully visible
                // at once.
                InfosNormal.alpha = ResizeType.Equals(DeckCardResizeInfo.TYPE.NORMAL) ? 1.0f : 0.0f;
            }
        }

        /// <summary>
        /// カードスクロール中の初期化処理
        /// </summary>
        /// <param name="cardIdArt"></param>
        void _Initialize(int cardIdArt)
        {
            m_CardInfos.Initialize(cardIdArt);
            _Resize(ResizeType, m_CardInfoFadeTime);
        }

        /// <summary>
        /// リサイズ処理（フェードの処理のみ）
        /// </summary>
        /// <param name="type"></param>
        void _Resize(DeckCardResizeInfo.TYPE type, float time)
        {
            if (type.Equals(DeckCardResizeInfo.TYPE.NORMAL))
            {
                // The fade starts only if the panel is not already fully shown; DOKill(false)
                // stops any running fade without jumping it to its end. Example: from alpha 0 with
                // the default time of 0.3, the panel is fully shown 0.3 seconds later.
                if (InfosNormal.alpha != 1.0f)
                {
                    InfosNormal.DOKill(false);
                    InfosNormal.DOFade(1.0f, time);
                }
            }
            else
            {
                // Other types hide the panel immediately, with no tween.
                InfosNormal.alpha = 0f;
            }
        }

        /// <summary>
        /// Fade duration in seconds, used by both the immediate and the deferred paths.
        /// </summary>
        [SerializeField]
        float m_CardInfoFadeTime = 0.3f;
    }
}
