/*
 * Fills one joker ability row from a user joker and its static joker data, and keeps its selected
 * marker in step with the working deck data. Initialize sets the texts, the level label and the
 * experience gauge, and adds one speed icon per ★ in the custom text. The select button writes
 * this joker's CustomId as the working customID. A merged per-frame watch on the working agentID
 * and customID shows the marker only when this joker belongs to the chosen agent and its CustomId
 * matches.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Linq;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;

namespace DeckEdit
{
	public class JokerAbilityCell : MonoBehaviour
	{
		[SerializeField]
		private Text abilityNameText;
		[SerializeField]
		private Text abliityText;
		[SerializeField]
		private Text abilityLevel;
		[SerializeField]
		private Text cpText;
		[SerializeField]
		private Text jpText;
		[SerializeField]
		private Image experiencePointGauge;
		[SerializeField]
		private Button selectButton;
		[SerializeField]
		private Image selectedImage;
		[SerializeField]
		private GameObject abliityGaugeSpeedGrid;
		[SerializeField]
		private GameObject abliityGaugeSpeedIconPrefab;
		
		public IEnumerator Initialize(IUserJoker userJoker)
		{
			var joker = StaticDataManager.Instance.GetJoker(userJoker.Id, userJoker.CustomId);

			abilityNameText.text = StaticDataManager.Instance.GetAbility(joker.AbilityId).Name;
			// BattleText must contain at least two newline-separated lines; index 1 takes the
			// second.
			abliityText.text = joker.BattleText.Split(new string[] { "\n" }, System.StringSplitOptions.None)[1];
			// Levels above 9 show Lv.MAX, and others get a literal leading 0, so level 3 shows
			// Lv.03.
			abilityLevel.text = (userJoker.Level > 9) ? "Lv.MAX" : string.Format("Lv.0{0}", userJoker.Level);
			// Picks the threshold entry the gauge fills toward, clamped to the last entry of
			// LvUpExperiencePoint.
			var no = (userJoker.Level >= joker.LvUpExperiencePoint.Count) ? joker.LvUpExperiencePoint.Count - 1 : userJoker.Level;
			var jExperiencePointGauge = GetRatioExperiencePointGauge(userJoker, joker, no);
			experiencePointGauge.fillAmount = (jExperiencePointGauge > 1f) ? 1f : jExperiencePointGauge;
			cpText.text = joker.Cost.ToString();
			jpText.text = DeckEditHelper.GetJokerJop(userJoker.Id, userJoker.CustomId).ToString();

			var jsvjList = joker.CustomText.Where(c => c == '★').Count();
			for (int i = 0; i < jsvjList; i++)
			{
				abliityGaugeSpeedGrid.CreateAddChild(abliityGaugeSpeedIconPrefab);
			}

			selectButton.OnClickAsObservable().Subscribe(_ => 
			{
				DeckAgentCustomizeController.Instance.JokerAbilityChange(userJoker.CustomId);
			}).AddTo(this);

			// ObserveEveryValueChanged polls each frame, so changes made by AgentChange or by any
			// cell's select button update every cell.
			var jokerAbilityObservable = DeckAgentCustomizeController.Instance.ObserveEveryValueChanged(x => x.userDeckData.agentID).AsUnitObservable();
			var abilityIndexObservable = DeckAgentCustomizeController.Instance.ObserveEveryValueChanged(x => x.userDeckData.customID).AsUnitObservable();
			
			Observable.Merge(jokerAbilityObservable, abilityIndexObservable).Subscribe(_ => 
			{
				if (DeckAgentCustomizeController.Instance.IsDeckJoker(userJoker.Id))
				{
					selectedImage.enabled = (DeckAgentCustomizeController.Instance.userDeckData.customID == userJoker.CustomId);
				}
				else
				{
					selectedImage.enabled = false;
				}
			}).AddTo(this);
			
			yield break;
		}
		
		/// <summary>
		/// Gives the fraction of the way from the previous threshold to the next one. For example,
		/// with thresholds [100, 250], no 1 and 175 experience, the result is (175-100)/(250-100) =
		/// 0.5. When no is 0, the count starts from 0.
		/// </summary>
		private float GetRatioExperiencePointGauge(IUserJoker userJoker, IJoker joker, int no)
		{
			var experiencePoint = userJoker.Experience;
			var predicate = (no == 0) ? 0 : joker.LvUpExperiencePoint[no - 1];
			var reference = joker.LvUpExperiencePoint[no];
			var ratio = (float)(experiencePoint - predicate) / (float)(reference - predicate);
			return ratio;
		}
	}
}
