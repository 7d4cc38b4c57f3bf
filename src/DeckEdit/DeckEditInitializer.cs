/*
 * Loads the owned cards and then the deck through the card pool controller singleton, in that
 * order.
 */
using UnityEngine;

namespace DeckEdit
{
	public class DeckEditInitializer : MonoBehaviour {

		public void Initialize()
		{
			SingletonMonoBehaviour<CardPoolController>.Instance.LoadPossesionCard();
			SingletonMonoBehaviour<CardPoolController>.Instance.LoadDeck();
		}
	}
}
