/*
 * Keeps the new-deck button disabled while the shared drag manager is in delete mode or deck-name
 * edit mode. Initialize watches both flags every frame and passes each change on to the button
 * state.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace DeckEdit
{
    /// <summary>
    /// 新規デッキ作成セル
    /// </summary>
    public class CreateNewDeckCell : MonoBehaviour{


        #region inspector
        
        [SerializeField]
        private Button button;

        #endregion


        #region method
        /// <summary>
        /// 最初と再初期化時に必ず呼ばれるコールバック。
        /// </summary>
        /// <returns></returns>
        public void Initialize()
        {
            // The two subscriptions are independent, so the button follows whichever flag changed
            // most recently. Each observer also emits its flag's current value as soon as it
            // subscribes, and AddTo ends it when this object is destroyed.
            this.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<DeckList.DeckDragManager>.Instance.isDeleteMode)
            .Subscribe(isSelectingDeck =>
            {
                ChangeButtonEnabled(isSelectingDeck);
            }).AddTo(this);

            this.ObserveEveryValueChanged(_ => SingletonMonoBehaviour<DeckList.DeckDragManager>.Instance.isEditDeckNameMode)
            .Subscribe(isSelectingDeck =>
            {
                ChangeButtonEnabled(isSelectingDeck);
            }).AddTo(this);
        }

        private void ChangeButtonEnabled(bool isSelectingDeck)
        {
            button.enabled = !isSelectingDeck;
        }

        #endregion

    }
}
