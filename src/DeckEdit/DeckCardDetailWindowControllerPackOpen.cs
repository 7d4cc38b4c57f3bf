/*
 * Card detail window for pack opening. Its closing and scroll wiring match the common variant, and
 * in card info mode it links each item's favorite toggle, card image button and text-switch button
 * to the window; create mode gets no handlers.
 */
using UnityEngine;
using UniRx;
using General;
using System;

namespace DeckEdit
{
    public class DeckCardDetailWindowControllerPackOpen : ADeckCardDetailWindowController
    {
        public override void FinalizeProcess()
        {
            if (CallbackEnd != null) { CallbackEnd(); }
        }

        protected override void RegisterRelation()
        {
            m_BtnBackScene.OnClickAsObservable().Subscribe(_ =>
            {
                BackSceneProcess();
            }).AddTo(this);
            m_OutsideWindow.OnClickAsObservable().Subscribe(_ =>
            {
                SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(CommonSEManager.CueId.kCancele);
                BackSceneProcess();
            }).AddTo(this);

            for (int i = 0; i < m_InfiniteScrolls.Count; ++i)
            {
                var scrollAdjust = new ScrollAdjust();
                var scrollLock = m_InfiniteScrolls[i].GetComponent<CardDetailScrollLockController>();
                scrollAdjust.Initialize(i,
                                        scrollLock,
                                        EventScrollAdjust);
                ScrollAdjusts.Add(scrollAdjust);
            }
        }

        protected override void RegisterEventCardInfoMode(ADeckCardDetailItemController controller)
        {
            controller.EventChangeIsFavorite += () =>
            {
                // Before the window's own event is raised, the card is passed on so a dummy entry
                // can be replaced with the regular user card.
                CheckAndUpdateDummyCardToRegularUserCard(controller.PossessionCardInfo);

                if (EventChangeIsFavorite != null)
                {
                    EventChangeIsFavorite();
                }
            };

            // Skip(1) drops the value the toggle reports on subscribe, so only later changes save
            // the favorite and play a sound.
            controller.m_BtnFavorite.OnValueChangedAsObservable().Skip(1).Subscribe(isOn =>
            {
                controller.SetFavorite(isOn);
                // The favorite is stored under the card's art ID.
                ChangeFavorite(isOn, controller.PossessionCardInfo.CardID.ValForArt);

                // Turning it on plays a deck edit sound, turning it off the cancel sound.
                if (isOn)
                {
                    SingletonMonoBehaviour<SEManager<DeckEditSEManager.CueId>>.Instance.Play(DeckEditSEManager.CueId.kBtnGPBuy);
                }
                else
                {
                    SingletonMonoBehaviour<SEManager<CommonSEManager.CueId>>.Instance.Play(CommonSEManager.CueId.kCancele);
                }
            }).AddTo(this);

            controller.m_BtnCardImage.OnClickAsObservable().Subscribe(x =>
            {
                // Tapping the card image switches the screen with true.
                ChangeScreen(true);
            }).AddTo(this);

            controller.m_BtnChangeText.OnClickAsObservable().Subscribe(x =>
            {
                // Flips the flavor text mode to the opposite of its current value.
                ChangeTextMode(!IsFlavorTextMode);
            }).AddTo(this);
        }
        protected override void RegisterEventCreateMode(ADeckCardDetailItemController controller)
        {

        }
    }
}
