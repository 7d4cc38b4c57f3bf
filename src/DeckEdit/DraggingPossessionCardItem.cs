/*
 * Builds the possession-list face of a dragged card from the user's own copy for an art id, and
 * sets up CardImageStatus once the art has loaded.
 */
#region BaseSetting

using UnityEngine;
using UnityEngine.UI;
#endregion
namespace DeckEdit
{
    public class DraggingPossessionCardItem : PossesionCardController
    {
        public override void Initialize(int cardIdArt)
        {
            CardInfo = UserPossessionCardDataManager.Instance.GetInfo(cardIdArt);

            Image = this.GetComponent<RawImage>();

            // Both art-id delegates return this copy's id, and the foil delegates read this copy's
            // own flag.
            m_CardImageLoader.Initialize(CardInfo.UserCard.CardIdArt, () =>
            {
                CardImageStatus.SetParameter(CardInfo.UserCard, true,
                  () => CardInfo.UserCard.CardIdArt,
                  () => CardInfo.UserCard.CardIdArt,
                  () => CardInfo.UserCard.IsFoil == false,
                  () => CardInfo.UserCard.IsFoil == true,
                  () => CheckIsMonochrome(false),
                  () => CheckIsMonochrome(true)
                  );
                CardImageStatus.Initialize(true, false);
                CardImageStatus.UpdateCountInDeck(false);
            });
        }

        protected override bool CheckIsMonochrome(bool haveFoil)
        {
            // True only when the foil flag matches and the deck check reports not enough for the
            // current count plus one; for example, 1 counted tests 2.
            return UserDeckDataManager.Instance.IsNotEnoughCurrentInDeck(CardInfo.UserCard, UserDeckDataManager.Instance.GetCountInCurrentDeck(CardInfo.UserCard, true) + 1) && CardInfo.UserCard.IsFoil == haveFoil;
        }
    }
}
