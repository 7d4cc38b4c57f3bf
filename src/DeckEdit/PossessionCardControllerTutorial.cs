/*
 * Builds a single possession-card view for the tutorial. Start takes the first possessed card and
 * runs Initialize with its CardIdArt. Initialize creates the card prefab as a child, and in the
 * controller's callback replaces the ACardTapTrigger with PossesionCardDragTriggerTutorial. The
 * CanvasGroup is made visible only after that trigger has finished initializing.
 */
using System.Collections;
using System.Linq;
using UniRx;
using UnityEngine;

namespace DeckEdit
{
    /// <summary>
    /// デッキ編集シーンでの所持カード画面を表示するチュートリアルスクリプト
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class PossessionCardControllerTutorial : MonoBehaviour
    {
        [SerializeField]
        private GameObject m_PrefabCard;

        /// <summary>カードのControllerプロパティ</summary>
        public PossesionCardController Controller { get; private set; }

        private CanvasGroup m_CanvasGroup;

        // Use this for initialization
        void Start()
        {
            // RequireComponent guarantees the CanvasGroup exists on this object.
            m_CanvasGroup = GetComponent<CanvasGroup>();
            // Only the first entry of the possession data is used for the tutorial card.
            var info = UserPossessionCardDataManager.Instance.GetInfos().FirstOrDefault();
            Observable.FromCoroutine(() => Initialize(info.UserCard.CardIdArt)).StartAsCoroutine();
        }

        /// <summary>チュートリアルスクリプト初期化</summary>
        /// <param name="cardIdArt"></param>
        public IEnumerator Initialize(int cardIdArt)
        {
            var go = this.gameObject.CreateAddChild(m_PrefabCard, false);
            Controller = go.GetComponent<PossesionCardController>();
            Controller.Initialize(cardIdArt, null, DeckCardResizeInfo.TYPE.NORMAL,
            () =>
            {
                // チュートリアル用にカスタマイズされたドラッグトリガーに置き換える
                var arr = Controller.GetComponent<ACardTapTrigger>();
                if (arr != null)
                    Destroy(arr);

                var triggerTutorial = Controller.gameObject.AddComponent<PossesionCardDragTriggerTutorial>();
                // The alpha is set to 1 only after the trigger's Initialize has registered its
                // events and subscribed its drag check, so the card cannot be seen before it
                // responds.
                Observable.FromCoroutine(() => triggerTutorial.Initialize(cardIdArt)).Subscribe(_ =>
                {
                    // 表示
                    m_CanvasGroup.alpha = 1;
                }).AddTo(this);
            });
            yield break;
        }
    }
}
