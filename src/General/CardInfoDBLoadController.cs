/*
 * Component whose Start is empty, so it does nothing at runtime.
 */
using UnityEngine;

namespace General
{
	public class CardInfoDBLoadController : MonoBehaviour
	{
		#region Methods
		private void Start()
		{
		}
		#endregion
	}
}
