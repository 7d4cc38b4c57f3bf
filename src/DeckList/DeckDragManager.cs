/*
 * A scene-wide singleton that holds the deck list mode flags (exchange, delete and name edit),
 * which cells and triggers poll. It forwards dialog and enable requests to the grid manager and
 * the deck list controller.
 */
using DeckEdit;
using UnityEngine;

namespace DeckList
{
	public class DeckDragManager : SingletonMonoBehaviour<DeckDragManager> {

		[SerializeField]
		DeckGridManager gridManager;

		[SerializeField]
		GameObject dragItemArea;

		public bool isExchangeDeck = false;

		/// <summary>
		/// CreateNewDeckCell and DeckCell poll this flag and isEditDeckNameMode every frame to
		/// update their buttons.
		/// </summary>
		[HideInInspector]
		public bool isDeleteMode = false;
		[HideInInspector]
		public bool isEditDeckNameMode = false;

	    public void OpenDeleteDeckDialog(DeckCell dragCell)
	    {
	        SingletonMonoBehaviour<DeckListController>.Instance.OpenDeleteDeckDialog(dragCell);
	    }

	    public void OpenEditDeckNameDialog(DeckCell dragCell)
	    {
	        SingletonMonoBehaviour<DeckListController>.Instance.OpenEditDeckNameDialog(dragCell);
	    }

		public void SetEnableDeckCell(bool isEnable)
		{
			gridManager.SetEnableDeckCell(isEnable);
		}

		public void SetEnableButtons(bool isEnable)
		{
			SingletonMonoBehaviour<DeckListController>.Instance.SetEnableButtons(isEnable);
		}
	}
}
