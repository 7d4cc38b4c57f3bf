/*
 * Runs a callback once, on the first frame after one is assigned, then clears it and destroys this
 * component.
 */
using UnityEngine;

namespace DeckEdit
{
	public class DeckEditPreProcess : SingletonMonoBehaviour<DeckEditPreProcess>
	{
		#region Define
		#endregion

		#region Prop

		public System.Action m_Callback { get; set; }

		#endregion

		#region Unity event methods
		protected override void Init()
		{
		}

		void Update()
		{
			if (m_Callback != null)
			{
				m_Callback();
				m_Callback = null;
				Destroy(this);
			}
		}
		#endregion

		#region Local methods

		#endregion
	}
}
