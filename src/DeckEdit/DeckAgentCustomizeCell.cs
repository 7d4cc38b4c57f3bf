/*
 * One page of the agent scroll view, showing a single possessed agent. Initialize keeps only the
 * user's jokers whose Id equals the agent's jokerID. It then starts the info panel and the ability
 * grid coroutines together, and wires the decide button to save the working deck data and end the
 * customize flow through the controller singleton.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using Alralin.Modules.Data.interfaces;

namespace DeckEdit
{
	public class DeckAgentCustomizeCell : MonoBehaviour
	{
		public int agentID { get { return agentInfo.id; } }
		[SerializeField]
		private JokerAbilityGrid abilityGrid;
		[SerializeField]
		private AgentInfoPanel infoPanel;
		[SerializeField]
		private Button decideButton;

		private PosessionAgentInfo agentInfo;
		
		public System.Collections.IEnumerator Initialize(PosessionAgentInfo _agentInfo)
		{
			agentInfo = _agentInfo;

			var userJokers = DeckAgentCustomizeController.Instance.UserJokers.Jokers.Where(agent => agent.Id == agentInfo.jokerID).ToList();

			decideButton.OnClickAsObservable().Subscribe(_ => 
			{
				DeckAgentCustomizeDataManager.Instance.Save();
				DeckAgentCustomizeController.Instance.FinalizeProcess();

			}).AddTo(this);
			
			var coInfo = Observable.FromCoroutine(()=>infoPanel.Initialize(agentInfo));
			var coCell = Observable.FromCoroutine(()=>abilityGrid.Initialize(userJokers));
			// The two child initializations run concurrently. This coroutine ends at once, without
			// waiting for them.
			Observable.WhenAll(coInfo, coCell).Subscribe().AddTo(this);
			
			yield break;
		}
		public bool IsMatch(int id)
		{
			return (agentID == id);
		}
	}
}
