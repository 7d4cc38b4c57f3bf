/*
 * Creates one ability cell per user joker under the layout group and initializes the cells one
 * after another in list order; an empty list creates nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Alralin.Modules.Data.interfaces;
using UnityEngine.UI;

namespace DeckEdit
{
	public class JokerAbilityGrid : MonoBehaviour
	{
		[SerializeField]
		LayoutGroup layoutGroup;
		[SerializeField]
		GameObject abilityCellPrefab;

		public IEnumerator Initialize(List<IUserJoker> userJokers)
		{
			foreach(var userJoker in userJokers)
			{
				JokerAbilityCell abilityCell = layoutGroup.gameObject.CreateAddChild(abilityCellPrefab).GetComponent<JokerAbilityCell>();

				yield return StartCoroutine(abilityCell.Initialize(userJoker));
			}
		}
	}
}
