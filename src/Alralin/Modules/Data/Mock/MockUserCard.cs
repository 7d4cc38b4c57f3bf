/*
 * Represents one owned card entry: the id it was created with, its static card data looked up once
 * at construction, a count and several flags. The setters for count, favourite and gold raise
 * OnChanged, but ClearStatus does not. CardId gives the id derived through
 * CardHelpers.GetStaticId, while CardIdArt returns the id as given.
 */
using System;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Data;

namespace Alralin.Modules.Data.Mock
{
    public class MockUserCard : IUserCard
    {
        private int cardId;
        private ICard cardData;
        private CardStatus status;
        private bool isGold;
        private bool isFoil;
        private bool isFavourite;
        private bool isGoldEnabled;
        private bool hasSeen;
        private int count;

        public MockUserCard(int cardId, int number)
        {
            this.cardId = cardId;
            // Resolved once here, through the derived static id.
            cardData = StaticDataManager.Instance.GetCard(CardHelpers.GetStaticId(cardId));
            count = number;
            // Every card starts as New and unseen, with favourite, gold and gold-enabled all
            // false.
            status = CardStatus.New;
            isFoil = CardHelpers.IsFold(cardId);
            isGold = false;
            // Copies isGold, so both flags start false.
            isGoldEnabled = isGold;
            isFavourite = false;
            hasSeen = false;
        }

        public event EventHandler OnChanged;

        public int CardId
        {
            get { return CardHelpers.GetStaticId(cardId); }
        }

        public int CardIdArt
        {
            get { return cardId; }
        }

        public ICard CardData
        {
            get { return cardData; }
        }

        public int Count
        {
            get { return count; }
        }

        public CardStatus Status
        {
            get { return status; }
        }

        public bool IsGold
        {
            get { return isGold; }
        }

        public bool IsGoldEnabled
        {
            get { return isGoldEnabled; }
        }

        public bool IsFoil
        {
            get { return isFoil; }
        }

        public bool IsFavourite
        {
            get { return isFavourite; }
        }

        public bool HasSeen
        {
            get { return hasSeen; }
        }

        /// <summary>
        /// Stores any count, including zero or negative. MockInventory removes the entry after
        /// dusting once the count reaches 0 or below.
        /// </summary>
        public void SetCount(int count)
        {
            this.count = count;

            if (OnChanged != null)
            {
                OnChanged.Invoke(this, EventArgs.Empty);
            }
        }

        public void SetFavourite(bool value)
        {
            isFavourite = value;

            if (OnChanged != null)
            {
                OnChanged.Invoke(this, EventArgs.Empty);
            }
        }

        public void SetGold(bool value)
        {
            isGold = value;

            if (OnChanged != null)
            {
                OnChanged.Invoke(this, EventArgs.Empty);
            }
        }

        public void SetGoldEnabled(bool value)
        {
            isGoldEnabled = value;

            if (OnChanged != null)
            {
                OnChanged.Invoke(this, EventArgs.Empty);
            }
        }

        public void ClearStatus()
        {
            // Moves the card to Normal without raising OnChanged.
            status = CardStatus.Normal;
        }

        public override string ToString()
        {
            // Arguments are placed by index, so count fills the Number slot. This dereferences
            // cardData, so it needs the constructor's lookup to have found a card.
            return string.Format("[MockUserCard Id:{0}, Number:{4}, Gold:{1}, Foil:{2}, isFavourite:{3}] {5}", cardData.CardId, isGold, isFoil, isFavourite, count, cardData);
        }
    }
}
