/*
 * Shows and hides the ready button. Initialize hides it, and Open shows it and plays its entry
 * animation.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RoomBattle
{
	public class RoomBattleButtonReady : MonoBehaviour
	{
		public Button BtnReady;

		public void Initialize(bool isOpen = false)
		{
			this.Close();
		}

		public void Open()
		{
			base.gameObject.SetActive(true);
			// The entry animation is played only when an Animator is attached.
			Animator component = base.GetComponent<Animator>();
			if (component != null)
			{
				component.Play("ready_button_in");
			}
		}

		public void Close()
		{
			base.gameObject.SetActive(false);
		}
	}
}
