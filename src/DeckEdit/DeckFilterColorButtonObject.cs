/*
 * Exposes the card color set in the Inspector and the sibling Button, which is fetched by
 * GetComponent on each access.
 */
using UnityEngine;
using UnityEngine.UI;
using Alralin.Modules.StaticData.Types;

namespace DeckEdit
{
	[RequireComponent(typeof(Button))]
	public class DeckFilterColorButtonObject : MonoBehaviour
	{
		#region fields

		[SerializeField]
		private CardColor m_Color;
		#endregion

		#region props

		public CardColor Color
		{
			get
			{
				return m_Color;
			}
		}

		public Button Button
		{
			get
			{
				return this.GetComponent<Button>();
			}
		}
		#endregion
	}
}
