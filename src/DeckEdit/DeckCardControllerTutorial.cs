/*
 * Builds one tutorial card from the first card the user owns. Start looks up that card's art id
 * and runs Initialize as a coroutine. Initialize instantiates the card prefab under this object
 * and initializes its DeckCardController. When the controller calls back, its tap trigger is
 * swapped for a tutorial drag trigger. The CanvasGroup is made fully visible only after that
 * trigger's own initialization finishes.
 */
using General;
using UnityEngine;
using System.Collections;
using System.Linq;
using UniRx;
using System;
using DG.Tweening;

namespace DeckEdit
{
    [RequireComponent(typeof(CanvasGroup))]
    public class DeckCardControllerTutorial : MonoBehaviour
    {
        [SerializeField] private GameObject m_PrefabCard;
        private CanvasGroup m_CanvasGroup;
        public DeckCardController Controller { get; private set; }

        void Start()
        {
            m_CanvasGroup = GetComponent<CanvasGroup>();

            var info = UserPossessionCardDataManager.Instance.GetInfos().FirstOrDefault();

            Observable.FromCoroutine(() => Initialize(info.UserCard.CardIdArt)).StartAsCoroutine();
        }

        public IEnumerator Initialize(int cardIdArt)
        {
            GameObject go = gameObject.CreateAddChild(m_PrefabCard, false);
            Controller = go.GetComponent<DeckCardController>();
            EditDeckCardInfo info = UserDeckDataManager.Instance.GetInfo(cardIdArt);
            Controller.Initialize(info, () =>
            {
                var cardTapTrigger = Controller.GetComponent<ACardTapTrigger>();
                if(cardTapTrigger != null)
                    Destroy(cardTapTrigger);

                var triggerTutorial = Controller.gameObject.AddComponent<DeckCardDragTriggerTutorial>();
                Observable.FromCoroutine(() => triggerTutorial.Initialize(cardIdArt))
                    .Subscribe(_ =>
                    {
                        m_CanvasGroup.alpha = 1;
                    })
                    .AddTo(this);
            },
            null);
            // The coroutine ends as soon as Controller.Initialize has been called; the setup in
            // the callback runs whenever the controller invokes it.
            yield break;
        }
    }
}
