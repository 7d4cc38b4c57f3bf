/*
 * Card detail item for the pack opening flow. It sets up the image and its status like the shared
 * variant, loads the card without watching its count, and replaces the gold, ticket and create
 * setup with empty methods, so those parts are left unset. Dust validation uses the same three
 * checks in the same order.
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
    public class DeckCardDetailItemControllerPackOpen : ADeckCardDetailItemController
    {
        protected override void InitializeCardImageStatus(Action callback)
        {
            m_ImgCard.Initialize(PossessionCardInfo.UserCard.CardIdArt, () =>
            {
                CardImageStatus.Initialize(
                    PossessionCardInfo.UserCard,
                    () => { return PossessionCardInfo.UserCard.CardIdArt; },
                    () => { return PossessionCardInfo.UserCard.CardIdArt; },

                    () => { return !PossessionCardInfo.UserCard.IsFoil; },
                    () => { return PossessionCardInfo.UserCard.IsFoil; },

                    () => { return !UserCard.IsFoil && UserCard.Count <= 0; },
                    () => { return UserCard.IsFoil && UserCard.Count <= 0; },
                    false, false, false);

                // Runs only after the image has loaded and the status is initialized.
                if (callback != null) callback.Invoke();
            });
        }

        protected override void UpdateUserCard(int cardIdArt)
        {
            Debug.Log("UpdateUserCard cardId : " + cardIdArt);
            UserCard = UserPossessionCardDataManager.Instance.LoadCard(cardIdArt);
            // Unlike the shared variant, no count subscription is made, so the count texts and
            // EventChangeCardCount are not updated here.
            Card = UserCard.CardData;
        }

        protected override void UpdateButtonStateGold()
        {

        }

        protected override void InitializeGoldTicket()
        {

        }

        protected override void InitializeCreateInfo()
        {

        }

        protected override DeckEditDefine.ERROR_ID CheckIsValidDust(int changeNum)
        {
            DeckEditDefine.ERROR_ID errorId = DeckEditDefine.ERROR_ID.NONE;
            int deckNum = GetDeckNumInAllDecks(UserCard.CardIdArt);
            // Checks run in order and the first match decides; NONE is returned when all pass.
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
