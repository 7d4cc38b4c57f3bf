/*
 * Shows the current deck's total card count as "n/40". It refreshes whenever the card pool reports
 * a card added to or reduced from a deck.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DeckEdit
{
	[RequireComponent(typeof(Text))]
	public class DeckCountViewController : MonoBehaviour
	{
		private Text text;

		private void Start()
        {
            text = GetComponent<Text>();
			var pool = UnityEngine.Object.FindObjectOfType<CardPoolController>();
			pool.OnAddedCardToDeck.AddListener(UpdateText);
			pool.OnReducedCardFromDeck.AddListener(UpdateText);
        }

        private void UpdateText(EditingDeckController deck, CardID cardId, bool isInitialize)
        {
			// The event arguments are ignored; the total is re-read from UserDeckDataManager.
			text.text = UserDeckDataManager.Instance.GetTotalCardNum().ToString() + "/40";
        }
    }
}
