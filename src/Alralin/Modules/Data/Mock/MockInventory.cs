/*
 * Keeps an in-memory card collection behind IUserInventory. The constructor seeds a dictionary
 * from the static card ids. Every operation finds cards through LoadCard and then changes them
 * through MockUserCard setters. Dust and CreateWithRp also move RP on the user held by
 * UserDataManager, and they report an error unless that user is a MockUser. Each operation reports
 * through its callback, where null means success. A failure partway through a list of ids leaves
 * the earlier changes in place.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Alralin.Modules.StaticData.Data;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Inventory.Data;
using Alralin.Modules.Managers;

// ReSharper disable once CheckNamespace
namespace Alralin.Modules.Data.Mock
{
    public class MockInventory : IUserInventory
    {
        /// <summary>
        /// Static, so all instances share one dictionary, and each new MockInventory replaces it.
        /// Keys are the ids the cards were created with, including the offset copies added by the
        /// constructor.
        /// </summary>
        private static Dictionary<int, IUserCard> userCards;

        public MockInventory()
        {
            userCards = new Dictionary<int, IUserCard>();

            // Needs static data loaded. Each static id yields two entries, the id and the id plus
            // 10000, each with count 9: ids 3 and 7 give keys 3, 10003, 7 and 10007.
            // Dictionary.Add throws if two ids collide, for example when both 5 and 10005 are
            // static ids.
            foreach (var cardId in StaticDataManager.Instance.GetCardIds())
            {
                userCards.Add(cardId, new MockUserCard(cardId, 9));
                userCards.Add(cardId + 10000, new MockUserCard(cardId + 10000, 9));
            }
        }

        public event EventHandler OnChanged;

        public ReadOnlyCollection<int> GetIds()
        {
            // ToList copies the keys, so the returned list does not follow later additions or
            // removals.
            return userCards.Keys.ToList().AsReadOnly();
        }

        public IUserCard LoadCard(int cardId)
        {
            // Unknown ids give null rather than throwing.
            return !userCards.ContainsKey(cardId) ? null : userCards[cardId];
        }

        public Dictionary<int, IUserCard> LoadAllCards()
        {
            // Returns the live dictionary, not a copy, so callers see changes made here and can
            // make changes themselves.
            return userCards;
        }

        /// <summary>
        /// Stops at the first unknown id. With ids [1, 999] and 999 unknown, card 1 is already
        /// changed, the callback gets the error, and OnChanged is not raised. Entries that are not
        /// MockUserCard are passed over without error.
        /// </summary>
        public void SetFavourites(List<int> cardIds, bool isFavourite, Action<Exception> callback)
        {
            foreach (var cardId in cardIds)
            {
                var item = LoadCard(cardId);

                if (item == null)
                {
                    callback(new Exception(string.Format("Can't set this userCard, Id {0} is unknown", cardId)));
                    return;
                }

                var mockUserCard = item as MockUserCard;

                if (mockUserCard != null)
                {
                    mockUserCard.SetFavourite(isFavourite);
                }
            }

            if (OnChanged != null)
            {
                OnChanged.Invoke(this, EventArgs.Empty);
            }

            callback(null);
        }

        public void SetGoldEnabled(List<int> cardIds, bool isEnabled, Action<Exception> callback)
        {
            foreach (var cardId in cardIds)
            {
                var item = LoadCard(cardId);

                if (item == null)
                {
                    callback(new Exception(string.Format("Can't set this userCard, Id {0} is unknown", cardId)));
                    return;
                }

                var mockUserCard = item as MockUserCard;

                if (mockUserCard != null)
                {
                    // Enabling or disabling also marks the card gold.
                    mockUserCard.SetGold(true);
                    mockUserCard.SetGoldEnabled(isEnabled);
                }
            }

            if (OnChanged != null)
            {
                OnChanged.Invoke(this, EventArgs.Empty);
            }

            callback(null);
        }

        public void ClearStatus(List<int> cardIds, Action<Exception> callback)
        {
            foreach (var cardId in cardIds)
            {
                var item = LoadCard(cardId);

                if (item == null)
                {
                    callback(new Exception(string.Format("Can't change the status of this userCard, Id {0} is unknown", cardId)));
                    return;
                }

                var mockUserCard = item as MockUserCard;

                if (mockUserCard != null)
                {
                    mockUserCard.ClearStatus();
                }
            }

            if (OnChanged != null)
            {
                OnChanged.Invoke(this, EventArgs.Empty);
            }

            callback(null);
        }

        /// <summary>
        /// Checks run in order: user, stored card, static card. Only after all three pass is the
        /// count lowered and the RP added. With count 9, dusting 3 leaves 6, and dusting 9 leaves
        /// 0, which removes the entry. The inventory's OnChanged is not raised here; only the
        /// card's and the user's events fire.
        /// </summary>
        public void Dust(int cardId, int count, int rp, Action<Exception> callback)
        {
            var i = UserDataManager.Instance.User;
            var user = i as MockUser;

            if (user == null)
            {
                callback(new Exception("Problem to load this user"));
                return;
            }

            var item = LoadCard(cardId);

            if (item == null)
            {
                callback(new Exception("Problem to load this card"));
                return;
            }

            var card = StaticDataManager.Instance.GetCard(CardHelpers.GetStaticId(cardId));
            if (card == null)
            {
                callback(new Exception(string.Format("The card {0} doesn't exist in the static data", cardId)));
                return;
            }

            var mockUserCard = item as MockUserCard;
            
            if (mockUserCard != null)
            {
                mockUserCard.SetCount(mockUserCard.Count - count);
                user.SetRP(user.Rp + rp);

                if (mockUserCard.Count <= 0)
                {
                    userCards.Remove(cardId);
                }
            }

            callback(null);
        }

        /// <summary>
        /// Adds one copy: an existing entry's count goes up by one, otherwise a new card with count
        /// 1 is stored.
        /// </summary>
        private void AddCard(int cardId)
        {
            if (userCards.ContainsKey(cardId))
            {
                var mockUserCard = userCards[cardId] as MockUserCard;

                if (mockUserCard != null)
                {
                    mockUserCard.SetCount(mockUserCard.Count + 1);
                }
            }
            else
            {
                userCards.Add(cardId, new MockUserCard(cardId, 1));
            }
        }

        public void CreateWithRp(int cardId, int count, int rp, Action<Exception> callback)
        {
            var i = UserDataManager.Instance.User;
            var user = i as MockUser;

            if (user == null)
            {
                callback(new Exception("Problem to load this user"));
                return;
            }

            //check if this card exists in the static data
            var card = StaticDataManager.Instance.GetCard(CardHelpers.GetStaticId(cardId));

            if (card == null)
            {
                callback(new Exception(string.Format("The card {0} doesn't exist", cardId)));
                return;
            }

            //check if the user do have enough rp
            if (rp > i.Rp)
            {
                callback(new Exception("Cannot create with RP, not enough RP"));
                return;
            }

            // Spending exactly the balance is allowed: with Rp 500 and rp 500 the balance becomes
            // 0.
            user.SetRP(user.Rp - rp);

            // Stores under the static card's CardId, not under the cardId passed in.
            AddCard(card.CardId);
           
            callback(null);
        }

        public void GetRP(List<int> cardIds, Action<Exception, Dictionary<int, CardRP>> callback)
        {
            // Reports success with no RP data.
            callback(null, null);
        }
    }
}
