/*
 * Builds a joker card definition from the raw JokerData record. The constructor copies cost,
 * color, gauge settings, asset names and level tables, and SetTranslation fills the localized text
 * later. Until SetTranslation runs, Name and the other text properties stay null. All setters are
 * private, so the constructor and SetTranslation are the only places these values are assigned.
 */
#region --- Using Directives ---

using System.Collections.Generic;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Types;
using Alralin.Modules.Data.interfaces;
using System.Collections.ObjectModel;

#endregion

namespace Alralin.Modules.StaticData.Data
{
	public class Joker : IJoker
	{
		#region - Properties -

		public int JokerId { get; private set; }
		public int CustomId { get; private set; }
		public int Cost { get; private set; }
		public CardColor Color { get; private set; }
		public int AbilityId { get; private set; }
		public float GaugeUpMaxVal { get; private set; }
		public float GaugeUpInterval { get; private set; }
		public float GaugeUpMaxTime { get; private set; }
		public float GaugeUpFixVal { get; private set; }
		public float GaugeUpLifeDmgVal { get; private set; }
		public string CardTexture { get; private set; }
		public string Afb { get; private set; }
		public string Script { get; private set; }
		public string Voice { get; private set; }
		public int AchievementVal1 { get; private set; }
		public int AchievementVal2 { get; private set; }

		public int Rp { get; private set; }

		public ReadOnlyCollection<float> GaugeUpLvRate { get; private set; }
		public ReadOnlyCollection<int> LvUpExperiencePoint { get; private set; }

		public string Name { get; private set; }
		public string BattleText { get; private set; }
		public string CustomText { get; private set; }
		public string CharaEffectText { get; private set; }
		public string AchievementText1 { get; private set; }

		#endregion


		#region - Construction -

		public Joker(JokerData data)
		{
			JokerId = data.id;
			CustomId = data.customId;
			Cost = data.cp;
			Color = CardHelpers.ParseColor(data.color);
			AbilityId = data.abilityId;
			// The gauge map must hold the keys maxLimit, interval, maxTimeLimit and increment; the
			// Dictionary indexer throws KeyNotFoundException for any that is absent.
			GaugeUpMaxVal = data.gauge["maxLimit"];
			GaugeUpInterval = data.gauge["interval"];
			GaugeUpMaxTime = data.gauge["maxTimeLimit"];
			GaugeUpFixVal = data.gauge["increment"];
			GaugeUpLifeDmgVal = data.noHpInc;
			CardTexture = data.cardTexture;
			Afb = data.afb;
			Script = data.script;
			Voice = data.voice;
			Rp = data.rp;
			// AsReadOnly wraps the source lists without copying them, so later changes to
			// data.level or data.coefficient show through these views; a null list throws here.
			LvUpExperiencePoint = data.level.AsReadOnly ();
			GaugeUpLvRate =  data.coefficient.AsReadOnly ();
			AchievementVal1 = data.achievementVal1;
			AchievementVal2 = data.achievementVal2;
		}

		#endregion


		#region - Methods -

		/// <summary>
		/// Copies five of the text fields from the translation record; calling it again overwrites
		/// the text set earlier.
		/// </summary>
		public void SetTranslation(JokerTextData data)
		{
			Name = data.name;
			BattleText = data.battleText;
			CustomText = data.customizeText;
			CharaEffectText = data.characterEffectText;
			AchievementText1 = data.achievementText1;
		}


		public override string ToString()
		{
			return string.Format("[Joker id:{0}, customId:{1}, Name:{2}, Battle:{3}]", JokerId, CustomId, Name, BattleText);
		}

		#endregion
	}
}
