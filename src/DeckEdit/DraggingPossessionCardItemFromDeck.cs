/*
 * Builds the possession face of a card dragged out of the deck, handing CardImageStatus all its
 * delegates in one Initialize call after the art loads.
 */
#region BaseSetting

using UnityEngine;
using UnityEngine.UI;
#endregion
namespace DeckEdit
{
    public class DraggingPossessionCardItemFromDeck : PossesionCardController
    {
        public override void Initialize(int cardIdArt)
        {
            CardInfo = UserPossessionCardDataManager.Instance.GetInfo(cardIdArt);

            Image = this.GetComponent<RawImage>();

            m_CardImageLoader.Initialize(CardInfo.UserCard.CardIdArt, () =>
            {
                // Both art-id delegates return this copy's id, and availability follows its own
                // foil flag.
                CardImageStatus.Initialize(CardInfo.UserCard,
                        () => CardInfo.UserCard.CardIdArt,
                        () => CardInfo.UserCard.CardIdArt,
                        () => CardInfo.UserCard.IsFoil == false,
                        () => CardInfo.UserCard.IsFoil == true,
                        () => CheckIsMonochrome(false),
                        () => CheckIsMonochrome(true),
                        true, true, false
                    );
            });
        }

        protected override bool CheckIsMonochrome(bool haveFoil)
        {
            // Uses the one-argument deck check with no extra copy added, and still requires the
            // foil flag to match.
            return UserDeckDataManager.Instance.IsNotEnoughCurrentInDeck(CardInfo.UserCard) && CardInfo.UserCard.IsFoil == haveFoil;
        }
    }
}
