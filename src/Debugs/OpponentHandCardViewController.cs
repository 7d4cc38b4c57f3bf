/*
 * Kanshi polls every half second for HandCardView objects not yet in toFrontedCardViewes. It waits
 * one fixed update, then calls ToFront on each new view and records it, so recorded views are
 * skipped later.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Battle;
using UnityEngine;

namespace Debugs
{
	public class OpponentHandCardViewController : MonoBehaviour
	{
		private readonly List<HandCardView> toFrontedCardViewes = new List<HandCardView>();

		private void Start ()
		{
		}

		IEnumerator Kanshi()
		{
			while(true)
			{
				var handCardViewes = FindObjectsOfType<HandCardView>();
				var notChanged = handCardViewes.Except(toFrontedCardViewes);
				if(notChanged.Any())
				{
					yield return new WaitForFixedUpdate();
					notChanged.ForEach(view =>
					{
						view.ToFront();
						toFrontedCardViewes.Add(view);
					});
				}
				
				yield return new WaitForSeconds(0.5f);
			}
		}
	}
}
