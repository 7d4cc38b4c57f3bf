/*
 * Starts the deck edit root controller's process from Unity's Start.
 */
using UnityEngine;

namespace DeckEdit
{
	public class DeckEditRootStartUp : MonoBehaviour
	{
		[SerializeField]
		private DeckEditRootController m_DeckEditRoot = null;

		void Start()
		{
			m_DeckEditRoot.StartProcess();
		}

	}
}
