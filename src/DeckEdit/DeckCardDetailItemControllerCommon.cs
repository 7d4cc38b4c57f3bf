/*
 * Card detail item for the shared detail view. It loads the card image before setting up the image
 * status, watches the held count to refresh the count texts and raise EventChangeCardCount, and
 * rejects dusting by checking deck use, copies held and a minimum count, in that order.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using General;
using UniRx.Triggers;

namespace DeckEdit
{
    public class DeckCardDetailItemControllerCommon : ADeckCardDetailItemController
    {
        protected override void InitializeCardImageStatus(System.Action callback)
        {
            m_ImgCard.Initialize(PossessionCardInfo.UserCard.CardIdArt, () =>
            {
                CardImageStatus.Initialize(
                    PossessionCardInfo.UserCard,
                    () => { return PossessionCardInfo.UserCard.CardIdArt; },
                    () => { return PossessionCardInfo.UserCard.CardIdArt; },

                    () => { return !PossessionCardInfo.UserCard.IsFoil; },
                    () => { return PossessionCardInfo.UserCard.IsFoil; },

                    () => {return !UserCard.IsFoil && UserCard.Count <= 0;},
                    () => {return UserCard.IsFoil && UserCard.Count <= 0;},
                    false, false, false);

                // Runs only after the image has loaded and the status is initialized.
                if(callback != null)callback.Invoke();
            });
        }

        protected override void UpdateUserCard(int cardIdArt)
        {
            Debug.Log("UpdateUserCard cardId : " + cardIdArt);
            UserCard = UserPossessionCardDataManager.Instance.LoadCard(cardIdArt);
            Card = UserCard.CardData;

            DisposableCount?.Dispose();
            // No Skip here: ObserveEveryValueChanged emits the current count at once, so the texts
            // are filled and EventChangeCardCount fires immediately, then again on each change.
            // The old watch is disposed first, so switching cards leaves only one.
            DisposableCount = this.ObserveEveryValueChanged(_ => UserCard.Count).Subscribe(count =>
            {
                m_TxtCardCount.text = string.Format("{0}{1}", "×", count.ToString());
                m_CardTotalBefore.text = count.ToString();

                EventChangeCardCount(UserCard);
            }).AddTo(this);
        }


        protected override DeckEditDefine.ERROR_ID CheckIsValidDust(int changeNum)
        {
            DeckEditDefine.ERROR_ID errorId = DeckEditDefine.ERROR_ID.NONE;
            int deckNum = GetDeckNumInAllDecks(UserCard.CardIdArt);
            // The first failing check wins, so a card used in decks reports the deck error even if
            // too few copies are held; NONE means every check passed.
            if (IsUnderInDeckCount(UserCard, changeNum, deckNum))
            {
                errorId = DeckEditDefine.ERROR_ID.DETAIL_CANT_DUST_CARD_IN_DECK;
            }
            else if (IsNotEnoughCard(UserCard, changeNum))
            {
                errorId = DeckEditDefine.ERROR_ID.INVALIDE_PROCESS_NO_DIALOG;
            }
            else if (IsUnderMinCardNum(UserCard, changeNum))
            {
                errorId = DeckEditDefine.ERROR_ID.DETAIL_CANT_DUST_BY_STARTER_CARD_COUNT;
            }

            return errorId;
        }
    }
}
