/*
 * Puts a player's name into the text of a name plate.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RoomBattle
{
    public class RoomPlayerNameObj : MonoBehaviour
    {
        [SerializeField] Text m_TxtName = null;

		public void SetName(string name)
		{
			m_TxtName.text = name;
		}
    }
}
